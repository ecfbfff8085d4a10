/*
 * Holds bind-belt calibration settings, with defaults of 4 belts, 12 measurement points and 12
 * calibration levels, and reads and writes them as XML. SaveToFile replaces any existing file with
 * a document whose root holds one child element per setting, written by SaveToXml. LoadFromFile
 * reads that root back and hands each child to LoadFromXML, which matches it by element name.
 * Channel-map signals are stored only as type, machine ID and channel ID, and on load they are
 * resolved against a signal list the caller supplies.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using System.Xml;
using Algorithm;
using System.IO;

namespace ViewControl
{
    public class StruBindBeltCalibrateSetting
    {
        /// <summary>
        /// 根节点名称
        /// </summary>
        public const string XML_ROOT_NAME = "StruBindBeltCalibrateSettingName";
        /// <summary>
        /// 绑带个数
        /// </summary>
        private const string XML_BINDBELT_NUMBER = "nBindBeltNumber";
        /// <summary>
        /// 测量点个数
        /// </summary>
        private const string XML_MEASPOINT_COUNT = "nMeasPointsCount";
        /// <summary>
        /// 设置级别
        /// </summary>
        private const string XML_CALIBRATION_CLASS = "nCalibrationClass";
        /// <summary>
        /// 每个级别重量
        /// </summary>
        private const string XML_CALIBRATION_HEAVY = "nCalibrationHeavy";
        /// <summary>
        /// 单位
        /// </summary>
        private const string XML_UNIT = "cUnit";
        /// <summary>
        /// b标定或测试
        /// </summary>
        private const string XML_MEAS_TYPE = "nMeasType";
        /// <summary>
        /// The date and channel-map element names; the SignalInfo, SignalType, MachineID and
        /// MacChnID names below describe each signal entry nested inside the map element.
        /// </summary>
        private const string XML_CALIBRATION_DATE = "cCalibrationDate";
        private const string XML_CALIBRATION_MAP = "nCalibrationChanMap";

        private const string XML_SignalInfo = "SignalInfo";
        private const string XML_SignalType = "SignalType";
        private const string XML_SignalSerialNum = "SignalSerialNum";
        private const string XML_MachineID = "MachineID";
        private const string XML_MacChnID = "MacChnID";
        /// <summary>
        /// Text in yyyyMMdd form, set to the current day on construction and reset; loading copies
        /// the stored text unchanged.
        /// </summary>
        public string cCalibrationDate;
        /// <summary>
        /// 启用绑带数量
        /// </summary>
        public int nBindBeltNumber = 4;
        /// <summary>
        /// 测量点数目
        /// </summary>
        public int nMeasPointsCount = 12;
        /// <summary>
        /// 标定级别数量
        /// </summary>
        public int nCalibrationClass = 12;
        /// <summary>
        /// 标定级别对应的重量
        /// </summary>
        public List<int> nCalibrationHeavy = new List<int>();
        /// <summary>
        /// 标定值的单位
        /// </summary>
        public string cUnit = "N";
        /// <summary>
        /// 标定或测试
        /// </summary>
        public int nMeasType = 1;
        /// <summary>
        /// 标定的曲线编号对应的参数
        /// </summary>
        public List<Signal> nCalibrationChanMap = new List<Signal>();

        /// <summary>
        /// Field initializers run before this body, so the weight list gets nMeasPointsCount
        /// entries 0, 10, ..., 110 and the channel map gets nCalibrationClass null slots, 12 of
        /// each by default.
        /// </summary>
        public StruBindBeltCalibrateSetting()
        {
            cCalibrationDate = DateTime.Now.ToString("yyyyMMdd");
            nCalibrationChanMap.Clear();
            nCalibrationHeavy.Clear();
            for (int i = 0; i < nMeasPointsCount; i++)
            {
                nCalibrationHeavy.Add(i * 10);
            }
            for (int i = 0; i < nCalibrationClass; i++)
            {
                nCalibrationChanMap.Add(null);
            }
        }

        /// <summary>
        /// Restores every field to the constructor defaults and rebuilds both lists the same way,
        /// so an existing instance can be reused.
        /// </summary>
        public void ReInitValue()
        {
            nBindBeltNumber = 4;

            nMeasPointsCount = 12;

            nCalibrationClass = 12;

            cUnit = "N";

            nMeasType = 1;

            cCalibrationDate = DateTime.Now.ToString("yyyyMMdd");

            nCalibrationChanMap.Clear();
            nCalibrationHeavy.Clear();
            for (int i = 0; i < nMeasPointsCount; i++)
            {
                nCalibrationHeavy.Add(i * 10);
            }
            for (int i = 0; i < nCalibrationClass; i++)
            {
                nCalibrationChanMap.Add(null);
            }
        }

        public void SaveToFile(string filePath, string XML_ROOT = XML_ROOT_NAME)
        {
            // Any existing file is deleted before the new document is written, so the old contents
            // are gone even if saving then fails.
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
            XmlElement xmlNode;
            // The root element name defaults to XML_ROOT_NAME; LoadFromFile must be given the same
            // name to find it.
            XmlDocument doc = Utility.NewXmlDoc(XML_ROOT, out xmlNode);
            SaveToXml(xmlNode);
            doc.Save(filePath);
        }

        /// <summary>
        /// Appends the settings as children of node in a fixed order; elements are created through
        /// node.OwnerDocument, so node must belong to a document.
        /// </summary>
        public void SaveToXml(XmlElement node)
        {
            XmlElement childNode;

            childNode = node.OwnerDocument.CreateElement(XML_BINDBELT_NUMBER);
            childNode.InnerText = nBindBeltNumber.ToString();
            node.AppendChild(childNode);

            childNode = node.OwnerDocument.CreateElement(XML_MEASPOINT_COUNT);
            childNode.InnerText = nMeasPointsCount.ToString();
            node.AppendChild(childNode);

            childNode = node.OwnerDocument.CreateElement(XML_CALIBRATION_CLASS);
            childNode.InnerText = nCalibrationClass.ToString();
            node.AppendChild(childNode);

            childNode = node.OwnerDocument.CreateElement(XML_CALIBRATION_HEAVY);
            // Weights are joined with commas, e.g. 0, 10, 20 becomes "0,10,20"; an empty list
            // writes empty text.
            string str = "";
            for (int i = 0; i < nCalibrationHeavy.Count; i++)
            {
                str += nCalibrationHeavy[i].ToString();
                if (i != nCalibrationHeavy.Count - 1)
                {
                    str += ",";
                }
            }
            childNode.InnerText = str;
            node.AppendChild(childNode);

            childNode = node.OwnerDocument.CreateElement(XML_UNIT);
            childNode.InnerText = cUnit;
            node.AppendChild(childNode);

            childNode = node.OwnerDocument.CreateElement(XML_MEAS_TYPE);
            childNode.InnerText = nMeasType.ToString();
            node.AppendChild(childNode);
            childNode = node.OwnerDocument.CreateElement(XML_CALIBRATION_DATE);
            childNode.InnerText = cCalibrationDate;
            node.AppendChild(childNode);
            childNode = node.OwnerDocument.CreateElement(XML_CALIBRATION_MAP);
            foreach (var item in nCalibrationChanMap)
            {
                    // Null slots are skipped, so only assigned signals are saved and their
                    // positions are lost; reloading gives a shorter list without the null
                    // placeholders.
                    if (item != null)
                    {
                        XmlElement childNode1 = node.OwnerDocument.CreateElement(XML_SignalInfo);
                        ObdeVio.ExtFun.AddChild(childNode1, XML_SignalType, item.GetSignalType());
                        ObdeVio.ExtFun.AddChild(childNode1, XML_MachineID, item.GetMachineID());
                        ObdeVio.ExtFun.AddChild(childNode1, XML_MacChnID, item.GetMacChnID());
                        childNode.AppendChild(childNode1);
                    }
            }
            node.AppendChild(childNode);

        }

        /// <summary>
        /// A missing file or a missing root element returns early and leaves every current value as
        /// it was.
        /// </summary>
        public void LoadFromFile(string filePath, List<Signal> findsignals, bool isAnalysis, ILookupSignal findSignal = null, string XML_ROOT = XML_ROOT_NAME)
        {
            if (!System.IO.File.Exists(filePath))
            {
                return;
            }
            XmlNode node = Utility.GetXmlNode(filePath, XML_ROOT);
            if (node == null)
            {
                return;
            }
            // The channel map is cleared before reading, so it is rebuilt only from the file and
            // stays empty when the file has no map element; other fields keep their values if
            // their element is absent.
            nCalibrationChanMap.Clear();
            // Children are dispatched by name in document order; names that match no case are
            // ignored.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                LoadFromXML(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText, findsignals, isAnalysis, findSignal);
            }
        }

        /// <summary>
        /// Int32.TryParse stores 0 when the text is not a number, so a malformed count or type
        /// becomes 0 instead of keeping the old value.
        /// </summary>
        public void LoadFromXML(XmlNode node, string strName, string strValue, List<Signal> findsignals, bool isAnalysis, ILookupSignal lookSignal = null)
        {
            switch (strName)
            {
                case XML_BINDBELT_NUMBER:
                    {
                        Int32.TryParse(strValue, out nBindBeltNumber);
                        break;
                    }
                case XML_MEASPOINT_COUNT:
                    {
                        Int32.TryParse(strValue, out nMeasPointsCount);
                        break;
                    }
                case XML_CALIBRATION_CLASS:
                    {
                        Int32.TryParse(strValue, out nCalibrationClass);
                        break;
                    }
                case XML_CALIBRATION_HEAVY:
                    {
                        // Pieces that are not integers are dropped, e.g. "0,x,20" gives 0 and 20,
                        // and empty text gives an empty list.
                        string[] re = strValue.Split(',');
                        nCalibrationHeavy.Clear();
                        for (int i = 0; i < re.Length; i++)
                        {
                            int itemp;
                            if (Int32.TryParse(re[i], out itemp))
                            {
                                nCalibrationHeavy.Add(itemp);
                            }
                        }
                        break;
                    }
                case XML_UNIT:
                    {
                        cUnit = strValue;
                        break;
                    }
                    
                case XML_MEAS_TYPE:
                    {
                        Int32.TryParse(strValue, out nMeasType);
                        break;
                    }
                case XML_CALIBRATION_DATE:
                    {
                        cCalibrationDate = strValue;
                        break;
                    }
                case XML_CALIBRATION_MAP:
                    {
                        if (node != null)
                        {
                            XmlNodeList nodes = node.SelectNodes(XML_SignalInfo);
                            if ((nodes != null) && (nodes.Count > 0))
                            {
                                for (int i = 0; i < nodes.Count; i++)
                                {
                                    XmlNode itemNode = nodes[i];
                                    // Each ID starts at 0 and is filled through ref from the
                                    // matching child of the SignalInfo element.
                                    int MachineID = 0;
                                    int MacChnID = 0;
                                    int SignalType = 0;

                                    ObdeVio.ExtFun.GetValue(itemNode, XML_SignalType, ref SignalType);

                                    ObdeVio.ExtFun.GetValue(itemNode, XML_MachineID, ref MachineID);
                                    ObdeVio.ExtFun.GetValue(itemNode, XML_MacChnID, ref MacChnID);

                                    Signal findSignal1 = null;
                                    // A signal matches only when type, machine ID and channel ID
                                    // all agree; the loop does not stop at a match, so with
                                    // duplicates the last one wins, and findsignals must not be
                                    // null once the file holds map entries.
                                    foreach (Signal item1 in findsignals)
                                    {
                                        if (item1.GetSignalType() == SignalType && item1.GetMachineID() == MachineID && item1.GetMacChnID() == MacChnID)
                                        {
                                            findSignal1 = item1;
                                        }
                                    }
                                    // A null is added when nothing matches, so the list keeps one
                                    // entry per saved SignalInfo, in file order.
                                    nCalibrationChanMap.Add(findSignal1);
                                }
                            }
                        }
                        break;
                    }
            }
        }

    }

}
