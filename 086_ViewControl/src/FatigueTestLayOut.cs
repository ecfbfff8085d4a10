/*
 * Writes and reads an XML layout file that records, for each strain parameter of a
 * FatigueTestModel, its group id, position text and the identity of its bound signal (signal type,
 * machine id, channel id). Saving walks the model's parameter collection and writes one WPFParam
 * element per entry under a Root element. Loading rebuilds fresh WpfParam objects, rebinds each
 * one by matching the saved identity against the model's m_lstSignal through FindSignal, and then
 * replaces the model's collection in one step. Because of that matching, the model's signal list
 * must already be filled before LoadLayOut runs, or no parameter gets a signal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using Algorithm;
using ObdeVio;
namespace ViewControl
{
    class FatigueTestLayOut
    {
        /// <summary>
        /// Element names shared by SaveLayOut and LoadLayOut; renaming any of them stops earlier
        /// files from loading.
        /// </summary>
        private const string XML_WPFPARAM = "WPFParam";
        private const string XML_GroupID = "GroupID";
        private const string XML_PositionExplain = "PositionExplain";

        private const string XML_SignalType = "SignalType";
        private const string XML_MachineId = "MachineId";
        private const string XML_ChnId = "ChnId";
        public static void SaveLayOut(string LayOutFilePath, FatigueTestModel model)
        {
            if (File.Exists(LayOutFilePath))
            {
                File.Delete(LayOutFilePath);
            }
            // Iteration runs over a list snapshot of the observable collection rather than over
            // the collection itself.
            List<WpfParam> tempParam = model.m_WpfStrainParams.ToList();
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateNode(XmlNodeType.XmlDeclaration, null, null));
            XmlElement rootNode = doc.CreateElement("Root");
            doc.AppendChild(rootNode);
            // The root-level GroupID holds the associate group's serial number and is written only
            // when both the group and its associate exist; LoadLayOut selects only WPFParam
            // children, so this value is not read back here.
            if (model.m_YBHGroup != null && model.m_YBHGroup.m_AssociateGroup!=null)
            {
                XmlElement ybhNode = doc.CreateElement(XML_GroupID);
                ybhNode.InnerText = model.m_YBHGroup.m_AssociateGroup.SerialNumber;
                rootNode.AppendChild(ybhNode);
            }

            for (int i = 0; i < tempParam.Count; i++)
            {
                XmlElement positionNode = doc.CreateElement(XML_WPFPARAM);
                XmlElement groupIdNode = doc.CreateElement(XML_GroupID);
                groupIdNode.InnerText = tempParam[i].GroupId.ToString();
                positionNode.AppendChild(groupIdNode);

                groupIdNode = doc.CreateElement(XML_PositionExplain);
                groupIdNode.InnerText = tempParam[i].PositionExplain ?? string.Empty;
                positionNode.AppendChild(groupIdNode);
                // Signal identity is written only for parameters with a bound signal; entries
                // without these three elements load with -1 values and stay unbound.
                if (tempParam[i].LoadSignal.Signal != null)
                {
                    Signal sign = tempParam[i].LoadSignal.Signal;
                    int signalType = sign.GetSignalType();
                    int machineId = sign.GetMachineID();
                    int chnId = sign.GetMacChnID();
                    groupIdNode = doc.CreateElement(XML_SignalType);
                    groupIdNode.InnerText = signalType.ToString();
                    positionNode.AppendChild(groupIdNode);

                    groupIdNode = doc.CreateElement(XML_MachineId);
                    groupIdNode.InnerText = machineId.ToString();
                    positionNode.AppendChild(groupIdNode);

                    groupIdNode = doc.CreateElement(XML_ChnId);
                    groupIdNode.InnerText = chnId.ToString();
                    positionNode.AppendChild(groupIdNode);

                }
                rootNode.AppendChild(positionNode);

            }
            doc.Save(LayOutFilePath);
        }


       
        public static void LoadLayOut(string LayOutFilePath, FatigueTestModel model)
        {
            if (!File.Exists(LayOutFilePath))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external resources such as DTDs referenced
            // by the file.
            doc.XmlResolver = null;
            doc.Load(LayOutFilePath);
            // The document element must be named Root; otherwise the model is left unchanged.
            XmlNode rootNode = doc.SelectSingleNode("Root");
            if (rootNode == null)
            {
                return;
            }

            List<WpfParam> tempParam = new List<WpfParam>();
            XmlNodeList xmlNodeList = rootNode.SelectNodes(XML_WPFPARAM);
            if (xmlNodeList != null)
            {
                // With zero WPFParam entries ResetWpfStrainParam is never called, so the model
                // keeps whatever parameters it already had.
                if (xmlNodeList.Count > 0)
                {
                    for (int i = 0; i < xmlNodeList.Count; i++)
                    {
                        WpfParam param = new WpfParam();
                        XmlNode childNode = xmlNodeList[i];
                        XmlNode groupIdNode = childNode.SelectSingleNode(XML_GroupID);
                        if (groupIdNode != null)
                        {
                            param.GroupId = groupIdNode.InnerText.ToInt();
                        }
                        groupIdNode = childNode.SelectSingleNode(XML_PositionExplain);
                        if (groupIdNode != null)
                        {
                            param.PositionExplain = groupIdNode.InnerText;
                        }
                        // -1 marks an identity element that was absent; FindSignal treats any -1
                        // as "no binding recorded".
                        int signalType = -1;
                        int machineId = -1;
                        int chnId = -1;
                        groupIdNode = childNode.SelectSingleNode(XML_SignalType);
                        if (groupIdNode != null)
                        {
                            signalType = groupIdNode.InnerText.ToInt();
                        }
                        groupIdNode = childNode.SelectSingleNode(XML_MachineId);
                        if (groupIdNode != null)
                        {
                            machineId = groupIdNode.InnerText.ToInt();
                        }
                        groupIdNode = childNode.SelectSingleNode(XML_ChnId);
                        if (groupIdNode != null)
                        {
                            chnId = groupIdNode.InnerText.ToInt();
                        }
                        // Matching uses the model's current m_lstSignal, so a saved signal that is
                        // no longer in that list leaves the parameter unbound.
                        FindSignal(param,model.m_lstSignal,signalType,machineId, chnId);
                        tempParam.Add(param);
                    }
                    model.ResetWpfStrainParam(tempParam);
                }
            }
        }
        /// <summary>
        /// Binds the first signal whose type, machine id and channel id all equal the saved values,
        /// e.g. saved 2/1/5 binds only a signal reporting type 2, machine 1, channel 5; with no
        /// match LoadSignal is left as it was.
        /// </summary>
        public static void FindSignal(WpfParam param,List<Signal> lstSignal,int signalType,int machineId,int chnId)
        {
            if (signalType==-1 || machineId == -1 || chnId == -1)
            {
                return;
            }
            Signal sign=null;
            for (int i = 0; i < lstSignal.Count; i++)
            {
                if (lstSignal[i].GetSignalType() == signalType 
                    && lstSignal[i].GetMachineID() == machineId 
                    && lstSignal[i].GetMacChnID() == chnId)
                {
                    sign = lstSignal[i];
                    break;
                }
            }
            if (sign != null)
            {
                param.LoadSignal = new WpfSignal(sign);
            }
        }
    }
}
