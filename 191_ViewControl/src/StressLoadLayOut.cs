/*
 * Writes and reads a standalone XML file that lists WpfParam entries for the stress-load chart.
 * SaveLayOut stores each entry's group ID and position text, plus the signal's type, machine ID
 * and channel ID when a signal is attached. LoadLayOut reads these back, and FindSignal resolves
 * the three IDs to a live signal from the model's m_lstSignal, so the model must collect its
 * signals before loading. The loaded list then replaces either the model's strain parameters or
 * its load parameters.
 */
using System.Collections.Generic;
using System.Xml;
using Algorithm;
using ObdeVio;
using System.IO;

namespace ViewControl
{
    /// <summary>
    /// 刚度曲线格式
    /// </summary>
    class StressLoadLayOut
    {
        /// <summary>
        /// 参数
        /// </summary>
        private const string XML_WPFPARAM = "WPFParam";
        /// <summary>
        /// 参数
        /// </summary>
        private const string XML_GroupID = "GroupID";
        /// <summary>
        /// 信号状态说明
        /// </summary>
        private const string XML_PositionExplain = "PositionExplain";
        /// <summary>
        /// 信号类型
        /// </summary>
        private const string XML_SignalType = "SignalType";
        /// <summary>
        /// 板卡号
        /// </summary>
        private const string XML_MachineId = "MachineId";
        /// <summary>
        /// 通道号
        /// </summary>
        private const string XML_ChnId = "ChnId";

        /// <summary>
        /// 保存布局文件
        /// </summary>
        public static void SaveLayOut(string LayOutFilePath, List<WpfParam> ltParam)
        {
            // Any existing file is removed first, so the file holds just this call's list.
            if (File.Exists(LayOutFilePath))
            {
                File.Delete(LayOutFilePath);
            }

            XmlDocument doc = new XmlDocument();

            // Adds an XML declaration node ahead of the single Root element.
            doc.AppendChild(doc.CreateNode(XmlNodeType.XmlDeclaration, null, null));
            XmlElement root = doc.CreateElement("Root");
            doc.AppendChild(root);

            for (int i = 0; i < ltParam.Count; i++)
            {
                XmlElement nodeParent = doc.CreateElement(XML_WPFPARAM);
                XmlElement subNode = doc.CreateElement(XML_GroupID);
                subNode.InnerText = ltParam[i].GroupId.ToString();
                nodeParent.AppendChild(subNode);

                subNode = doc.CreateElement(XML_PositionExplain);
                // A null position text is written as an empty element, so the element is present
                // for every entry.
                subNode.InnerText = ltParam[i].PositionExplain ?? string.Empty;
                nodeParent.AppendChild(subNode);

                // Entries without a signal get no SignalType, MachineId or ChnId elements; on load
                // those read as -1, and FindSignal leaves the entry without a signal.
                if (ltParam[i].LoadSignal.Signal != null)
                {
                    Signal sig = ltParam[i].LoadSignal.Signal;
                    int signaltype = sig.GetSignalType();
                    int machineID = sig.GetMachineID();
                    int chnID = sig.GetMacChnID();

                    subNode = doc.CreateElement(XML_SignalType);
                    subNode.InnerText = signaltype.ToString();
                    nodeParent.AppendChild(subNode);

                    subNode = doc.CreateElement(XML_MachineId);
                    subNode.InnerText = machineID.ToString();
                    nodeParent.AppendChild(subNode);

                    subNode = doc.CreateElement(XML_ChnId);
                    subNode.InnerText = chnID.ToString();
                    nodeParent.AppendChild(subNode);
                }

                root.AppendChild(nodeParent);

            }
            // doc.Save creates or overwrites the file at this path.
            doc.Save(LayOutFilePath);
        }

        /// <summary>
        /// 加载布局文件
        /// </summary>
        public static void LoadLayOut(string LayOutFilePath, StressLoadModel model,bool isStrain)
        {
            // A missing file, a missing Root, or a Root with no WPFParam children returns without
            // touching the model.
            if (!File.Exists(LayOutFilePath))
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver set, external resources referenced by the file are not fetched
            // while loading.
            doc.XmlResolver = null;
            doc.Load(LayOutFilePath);
            XmlNode root = doc.SelectSingleNode("Root");
            if (root == null)
            {
                return;
            }
            List<WpfParam> lstParam = new List<WpfParam>();
            XmlNodeList nodelist = root.SelectNodes(XML_WPFPARAM);
            if (nodelist != null && nodelist.Count > 0)
            {
                for (int i = 0; i < nodelist.Count; i++)
                {
                    WpfParam param = new WpfParam();
                    XmlNode ParameterNode = nodelist[i];

                    XmlNode nodesub = ParameterNode.SelectSingleNode(XML_GroupID);
                    if (nodesub != null)
                    {
                        param.GroupId = ObdeVio.ExtFun.ToInt(nodesub.InnerText);
                    }

                    nodesub = ParameterNode.SelectSingleNode(XML_PositionExplain);
                    if (nodesub != null)
                    {
                        param.PositionExplain = nodesub.InnerText;
                    }

                    // -1 marks an ID missing from the file; FindSignal treats any -1 as no signal.
                    int signalType = -1;
                    int machineId = -1;
                    int chnId = -1;
                    nodesub = ParameterNode.SelectSingleNode(XML_SignalType);
                    if (nodesub != null)
                    {
                        signalType = ObdeVio.ExtFun.ToInt(nodesub.InnerText);
                    }

                    nodesub = ParameterNode.SelectSingleNode(XML_MachineId);
                    if (nodesub != null)
                    {
                        machineId = ObdeVio.ExtFun.ToInt(nodesub.InnerText);
                    }

                    nodesub = ParameterNode.SelectSingleNode(XML_ChnId);
                    if (nodesub != null)
                    {
                        chnId = ObdeVio.ExtFun.ToInt(nodesub.InnerText);
                    }
                    FindSignal(param, model.m_lstSignal, signalType, machineId, chnId);
                    lstParam.Add(param);
                }

                // isStrain picks which of the model's two parameter collections is replaced; the
                // other is left as it was.
                if (isStrain)
                {
                    model.ResetWpfStrainParam(lstParam);
                }
                else
                {
                    model.ResetWpfLoadParam(lstParam);
                }
            }
        }

        /// <summary>
        /// Takes the first signal in lstSignal whose type, machine ID and channel ID all equal the
        /// given values and attaches it to param as a new WpfSignal. For example, IDs of type 2,
        /// machine 1 and channel 5 match only a signal reporting those same three numbers. Any -1,
        /// or no match, leaves param.LoadSignal unchanged.
        /// </summary>
        public static void FindSignal(WpfParam param, List<Signal> lstSignal, int signalType, int machineId, int chnId)
        {
            if (signalType == -1 || machineId == -1 || chnId == -1)
            {
                return;
            }
            Signal findSignal = null;

            for (int i = 0; i < lstSignal.Count; ++i)
            {
                if (lstSignal[i].GetSignalType() == signalType &&
                    lstSignal[i].GetMachineID() == machineId &&
                    lstSignal[i].GetMacChnID() == chnId)
                {
                    findSignal = lstSignal[i];
                    break;
                }
            }

            if (findSignal != null)
            {
                param.LoadSignal = new WpfSignal(findSignal);
            }
        }
    }

}
