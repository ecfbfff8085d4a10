/*
 * Writes a list of WpfParam pairs to a standalone XML document and reads them back into a
 * RigitidyCurvesModel. Each pair is stored under Root as one element holding its group id,
 * position text, Rigitidy value and, for each side that has a signal, that signal's type, machine
 * id and channel id. Loading rebuilds pairs from those fields and resolves each side by matching
 * the three ids against the model's m_lstSignal through FindSignal, which WpfParam.LoadLayOut also
 * uses. Element names here differ from those WpfParam writes (WPFParam and GroupID against
 * WpfParam and Groupid), so each format is read only by its own loader.
 */
using System.Xml;
using System.Collections.Generic;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// Static helpers only; no instance state is kept.
    /// </summary>
    class RigitidyLayOut
    {
        const string XML_WPFPARAM = "WPFParam";
        const string XML_GroupID = "GroupID";
        const string XML_PositionExplain = "PositionExplain";
        const string XML_Rigitidy = "Rigitidy";
        const string XML_XSignalType = "XSignalType";
        const string XML_XMachineId = "XMachineId";
        const string XML_XChnId = "XChnId";
        const string XML_YSignalType = "YSignalType";
        const string XML_YMachineId = "YMachineId";
        const string XML_YChnId = "YChnId";

        public static void SaveLayOut(string LayOutFilePath,List<WpfParam> ltParam)
        {
            // Any existing document at the path is deleted before a new one is built from scratch,
            // so nothing from an older layout survives.
            if (System.IO.File.Exists(LayOutFilePath))
            {
                System.IO.File.Delete(LayOutFilePath);
            }
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateNode(XmlNodeType.XmlDeclaration, null, null));
            XmlElement root = doc.CreateElement("Root");
            doc.AppendChild(root);
            for (int i = 0; i < ltParam.Count; i++)
            {
                XmlElement nodeTemp = doc.CreateElement(XML_WPFPARAM);

                XmlElement eleTemp = doc.CreateElement(XML_GroupID);
                eleTemp.InnerText = ltParam[i].GroupId.ToString();
                nodeTemp.AppendChild(eleTemp);

                eleTemp = doc.CreateElement(XML_PositionExplain);
                // A null position text is written as an empty element.
                eleTemp.InnerText = ltParam[i].PositionExplain ?? string.Empty;
                nodeTemp.AppendChild(eleTemp);

                eleTemp = doc.CreateElement(XML_Rigitidy);
                eleTemp.InnerText = ltParam[i].Rigitidy.ToString();
                nodeTemp.AppendChild(eleTemp);

                // A side without a signal writes none of its three id elements; the loader then
                // keeps -1 for them and leaves that side empty.
                if (ltParam[i].XSignal.Signal != null)
                {
                    var signal = ltParam[i].XSignal.Signal;
                    var signalType = signal.GetSignalType();
                    var machineID = signal.GetMachineID();
                    var macChnID = signal.GetMacChnID();
                    eleTemp = doc.CreateElement(XML_XSignalType);
                    eleTemp.InnerText = signalType.ToString();
                    nodeTemp.AppendChild(eleTemp);

                    eleTemp = doc.CreateElement(XML_XMachineId);
                    eleTemp.InnerText = machineID.ToString();
                    nodeTemp.AppendChild(eleTemp);

                    eleTemp = doc.CreateElement(XML_XChnId);
                    eleTemp.InnerText = macChnID.ToString();
                    nodeTemp.AppendChild(eleTemp);
                }
                if (ltParam[i].YSignal.Signal != null)
                {
                    var signal = ltParam[i].YSignal.Signal;
                    var signalType = signal.GetSignalType();
                    var machineID = signal.GetMachineID();
                    var macChnID = signal.GetMacChnID();
                    eleTemp = doc.CreateElement(XML_YSignalType);
                    eleTemp.InnerText = signalType.ToString();
                    nodeTemp.AppendChild(eleTemp);

                    eleTemp = doc.CreateElement(XML_YMachineId);
                    eleTemp.InnerText = machineID.ToString();
                    nodeTemp.AppendChild(eleTemp);

                    eleTemp = doc.CreateElement(XML_YChnId);
                    eleTemp.InnerText = macChnID.ToString();
                    nodeTemp.AppendChild(eleTemp);
                }

                root.AppendChild(nodeTemp);
            }
            doc.Save(LayOutFilePath);
        }

        public static void LoadLayOut(string LayOutFilePath, RigitidyCurvesModel model)
        {
            // A missing document or missing Root element returns without touching the model.
            if (!System.IO.File.Exists(LayOutFilePath))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(LayOutFilePath);
            XmlNode root = doc.SelectSingleNode("Root");
            if (root == null)
            {
                return;
            }

            List<WpfParam> lisParm = new List<WpfParam>();
            XmlNodeList wpfParamList = root.SelectNodes(XML_WPFPARAM);

            // With no pair elements ResetWpfParam is not called, so the model keeps its current
            // pairs.
            if (wpfParamList != null && wpfParamList.Count > 0)
            {
                for (int i = 0; i < wpfParamList.Count; i++)
                {
                    WpfParam paraTemp = new WpfParam();
                    var nodeTemp = wpfParamList[i];
                    XmlNode node = nodeTemp.SelectSingleNode(XML_GroupID);
                    if (node != null)
                    {
                        paraTemp.GroupId = ObdeVio.ExtFun.ToInt(node.InnerText);
                    }
                    node = nodeTemp.SelectSingleNode(XML_PositionExplain);
                    if (node != null)
                    {
                        paraTemp.PositionExplain = node.InnerText;
                    }
                    node = nodeTemp.SelectSingleNode(XML_Rigitidy);
                    if (node != null)
                    {
                        paraTemp.Rigitidy = ObdeVio.ExtFun.ToFloat(node.InnerText);
                    }
                    // -1 marks an id absent from the document; FindSignal skips the lookup if any
                    // of the three is -1.
                    int signalType = -1, machineID = -1, macChnID = -1;
                    node = nodeTemp.SelectSingleNode(XML_XSignalType);
                    if (node != null)
                    {
                        signalType = ObdeVio.ExtFun.ToInt(node.InnerText);
                    }
                    node = nodeTemp.SelectSingleNode(XML_XMachineId);
                    if (node != null)
                    {
                        machineID = ObdeVio.ExtFun.ToInt(node.InnerText);
                    }
                    node = nodeTemp.SelectSingleNode(XML_XChnId);
                    if (node != null)
                    {
                        macChnID = ObdeVio.ExtFun.ToInt(node.InnerText);
                    }
                    // Signals are matched against model.m_lstSignal, so the model's InitSignal
                    // must have run, otherwise both sides stay empty.
                    FindSignal(paraTemp, model.m_lstSignal, signalType, machineID, macChnID,true);
                    // Reset so a Y side with a missing element does not reuse the X side's value.
                    signalType = -1; machineID = -1; macChnID = -1;
                    node = nodeTemp.SelectSingleNode(XML_YSignalType);
                    if (node != null)
                    {
                        signalType = ObdeVio.ExtFun.ToInt(node.InnerText);
                    }
                    node = nodeTemp.SelectSingleNode(XML_YMachineId);
                    if (node != null)
                    {
                        machineID = ObdeVio.ExtFun.ToInt(node.InnerText);
                    }
                    node = nodeTemp.SelectSingleNode(XML_YChnId);
                    if (node != null)
                    {
                        macChnID = ObdeVio.ExtFun.ToInt(node.InnerText);
                    }
                    FindSignal(paraTemp, model.m_lstSignal, signalType, machineID, macChnID, false);
                    lisParm.Add(paraTemp);
                }
                // The whole list replaces the model's pairs in one call.
                model.ResetWpfParam(lisParm);
            }
        }

        /// <summary>
        /// 添加通道信号
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="machineId">机器ID</param>
        /// <param name="chnId">通道ID</param>
        public static void FindSignal(WpfParam param, List<Algorithm.Signal> lstSignal, int signalType, int machineId, int chnId,bool isX)
        {
            // Example: type 3, machine 2 and channel -1 return at once, leaving the side's
            // existing WpfSignal as it is.
            if (signalType == -1 || machineId == -1 || chnId == -1)
            {
                return;
            }
            Algorithm.Signal signal = null;
            // The first signal matching all three ids wins; later duplicates are ignored.
            for (int i = 0; i < lstSignal.Count; i++)
            {
                if (lstSignal[i].GetSignalType() == signalType && lstSignal[i].GetMachineID() == machineId
                    && lstSignal[i].GetMacChnID() == chnId)
                {
                    signal = lstSignal[i];
                    break;
                }
            }

            // With no match the side is left unchanged; with a match a new WpfSignal goes through
            // the property setter, which may build the pair's display signal.
            if (signal != null)
            {
                if (isX)
                {
                    param.XSignal = new WpfSignal(signal);
                }
                else
                {
                    param.YSignal = new WpfSignal(signal);
                }
            }
        }
    }
}
