/*
 * Writes a list of WpfParam entries to a standalone XML file and reads them back into a
 * LoadDeviationModel. Each entry becomes a WPFParam element under Root with its group id, position
 * text and design value. When a signal is bound, the entry also records the signal type, machine
 * id and channel id. On load, those three numbers are matched against the model's m_lstSignal to
 * rebind a signal, so the model's signals should be initialised before LoadLayOut runs. Saving
 * replaces the file completely. Loading replaces the model's parameters only when at least one
 * entry is found.
 */
using Algorithm;
using Common;
using ObdeVio;
using System.Collections.Generic;
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// 负荷挠度参数保存读取的一些排除保护和方法
    /// </summary>
    class LoadDeviationLayOut
    {
        #region 负荷挠度参数保存控件
        /// <summary>
        /// Element names shared by SaveLayOut and LoadLayOut. Renaming one side makes existing
        /// files load with default values for that field.
        /// </summary>
        private const string XML_WPFPARAM = "WPFParam";
        private const string XML_GroupID = "GroupID";
        private const string XML_PositionExplain = "PositionExplain";
        private const string XML_DesignValue = "DesignValue";
        private const string XML_Rigitidy = "Rigitidy";
        private const string XML_SignalType = "SignalType";
        private const string XML_MachineId = "MachineId";
        private const string XML_ChnId = "ChnId";
        #endregion

  

        /// <summary>
        /// 保存参数集
        /// </summary>
        /// <param name="LayOutFilePath"></param>
        /// <param name="ltParam"></param>
        public static void SaveLayOut(string LayOutFilePath, List<WpfParam> ltParam)
        {
            // The old file is removed first so that Save writes a fresh document rather than
            // reusing earlier content.
            if (System.IO.File.Exists(LayOutFilePath))
            {
                System.IO.File.Delete(LayOutFilePath);
            }
            XmlDocument xmlDoc = new XmlDocument();
            // Puts an XML declaration ahead of the Root element.
            xmlDoc.AppendChild(xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, null, null));
            XmlElement xmlroot = xmlDoc.CreateElement("Root");
            xmlDoc.AppendChild(xmlroot);
            for (int i = 0; i < ltParam.Count; i++)
            {
                XmlElement item = xmlDoc.CreateElement(XML_WPFPARAM);
                XmlElement xmlGroupID = xmlDoc.CreateElement(XML_GroupID);
                xmlGroupID.InnerText = ltParam[i].GroupId.ToString();
                item.AppendChild(xmlGroupID);
                xmlGroupID = xmlDoc.CreateElement(XML_PositionExplain);
                // Null position text is stored as an empty element, so loading reads it back as an
                // empty string.
                xmlGroupID.InnerText = ltParam[i].PositionExplain ?? string.Empty;
                item.AppendChild(xmlGroupID);
                xmlGroupID = xmlDoc.CreateElement(XML_DesignValue);
                xmlGroupID.InnerText = ltParam[i].DesignValue.ToString();
                item.AppendChild(xmlGroupID);
                // LoadSignal itself is dereferenced, so every entry must carry a WpfSignal even
                // when nothing is bound; only the wrapped Signal may be null. In that case the
                // three locator elements are left out, and loading treats the entry as unbound.
                if (ltParam[i].LoadSignal.Signal != null)
                {
                    Signal signal = ltParam[i].LoadSignal.Signal;
                    //保存机和通道以及信号类型（核查数据定位，单机时可以先保存和读取，多机时无效）
                    int nSignalType = signal.GetSignalType();
                    int nMachineID = signal.GetMachineID();
                    int nMacChnID = signal.GetMacChnID();

                    xmlGroupID = xmlDoc.CreateElement(XML_SignalType);
                    xmlGroupID.InnerText = nSignalType.ToString();
                    item.AppendChild(xmlGroupID);

                    xmlGroupID = xmlDoc.CreateElement(XML_MachineId);
                    xmlGroupID.InnerText = nMachineID.ToString();
                    item.AppendChild(xmlGroupID);

                    xmlGroupID = xmlDoc.CreateElement(XML_ChnId);
                    xmlGroupID.InnerText = nMacChnID.ToString();
                    item.AppendChild(xmlGroupID);

                }
                xmlroot.AppendChild(item);
            }
            // With an empty list the file still holds the declaration and an empty Root.
            xmlDoc.Save(LayOutFilePath);
        }

        /// <summary>
        /// 读取所有参数
        /// </summary>
        /// <param name="LayOutFilePath"></param>
        /// <param name="model"></param>
        public static void LoadLayOut(string LayOutFilePath, LoadDeviationModel model)
        {
            // Both early returns below leave the model's parameters exactly as they were when the
            // file is missing or has no Root.
            List<WpfParam> ltParam = new List<WpfParam>();
            if (!System.IO.File.Exists(LayOutFilePath))
            {
                return;
            }
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops Load from fetching any external DTD or entity the file refers
            // to.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(LayOutFilePath);
            // The root element must be named exactly Root, matching what SaveLayOut writes.
            XmlNode root = xmlDoc.SelectSingleNode("Root");
            if (root == null)
            {
                return;
            }
            XmlNodeList lstItem = root.SelectNodes(XML_WPFPARAM);
            // If there are no WPFParam elements, ResetWpfParam is never called, so an empty file
            // does not clear the existing parameters.
            if (lstItem != null && lstItem.Count > 0)
            {
                for (int i = 0; i < lstItem.Count; i++)
                {
                    WpfParam param = new WpfParam();
                    XmlNode item = lstItem[i];

                    XmlNode xmlGroupID = item.SelectSingleNode(XML_GroupID);
                    if (xmlGroupID != null)
                    {
                        // When a child element is absent, the field keeps whatever value the
                        // WpfParam constructor gave it.
                        param.GroupId = ObdeVio.ExtFun.ToInt(xmlGroupID.InnerText);
                    }

                    xmlGroupID = item.SelectSingleNode(XML_PositionExplain);
                    if (xmlGroupID != null)
                    {
                        param.PositionExplain = xmlGroupID.InnerText;
                    }

                    xmlGroupID = item.SelectSingleNode(XML_DesignValue);
                    if (xmlGroupID != null)
                    {
                        param.DesignValue = ObdeVio.ExtFun.ToFloat(xmlGroupID.InnerText);
                    }


                    //保存机和通道以及信号类型（核查数据定位，单机时可以先保存和读取，多机时无效）
                    int nSignalType = -1;
                    // -1 marks a locator value absent from the file. FindSignal skips matching if
                    // any of the three is still -1, as happens for entries saved without a bound
                    // signal.
                    int nMachineID = -1;
                    int nMacChnID = -1;

                    xmlGroupID = item.SelectSingleNode(XML_SignalType);
                    if (xmlGroupID != null)
                    {
                        nSignalType = ObdeVio.ExtFun.ToInt(xmlGroupID.InnerText);
                    }
                    xmlGroupID = item.SelectSingleNode(XML_MachineId);
                    if (xmlGroupID != null)
                    {
                        nMachineID = ObdeVio.ExtFun.ToInt(xmlGroupID.InnerText);
                    }
                    xmlGroupID = item.SelectSingleNode(XML_ChnId);
                    if (xmlGroupID != null)
                    {
                        nMacChnID = ObdeVio.ExtFun.ToInt(xmlGroupID.InnerText);
                    }

                    // Matching uses the model's current signal list. If the recorded signal is not
                    // present now, LoadSignal keeps the value it got from the constructor.
                    LoadDeviationLayOut.FindSignal(param, model.m_lstSignal, nSignalType, nMachineID, nMacChnID);

                    ltParam.Add(param);
                }
                // The collection is replaced only after all entries have been parsed, in one call.
                model.ResetWpfParam(ltParam);
            }
        }

        /// <summary>
        /// Binds the first signal in lstSignal whose type, machine id and channel id all equal the
        /// given values. For example, type 3, machine 1, channel 5 matches only a signal reporting
        /// exactly 3, 1 and 5. With no match, param is left unchanged.
        /// </summary>
        public static void FindSignal(WpfParam param, List<Signal> lstSignal, int signalType, int machineId, int chnId)
        {
            // An incomplete locator never matches anything, so the search is skipped.
            if (signalType == -1 || machineId == -1 || chnId == -1)
            {
                return;
            }
            Signal signal = null;
            for (int j = 0; j < lstSignal.Count; j++)
            {
                if (lstSignal[j].GetSignalType() == signalType && lstSignal[j].GetMachineID() == machineId && lstSignal[j].GetMacChnID() == chnId)
                {
                    signal = lstSignal[j];
                    // Stopping at the first hit means duplicate locators resolve to the earliest
                    // signal in the list.
                    break;
                }
            }

            if (signal != null)
            {
                param.LoadSignal = new WpfSignal(signal);
            }
        }
    }
}
