/*
 * Saves a list of WpfIntegralAlgorithm settings to an XML layout file and reads them back.
 * SaveLayOut writes one Algorithm element per list entry under a Root element. Each holds name,
 * unit, coefficient, rank count, down frequency, the smoothing flag, and a nested Signal element
 * with three integer identifiers. LoadLayOut reads those same element names back into nine
 * parallel lists, where index i in each list comes from the i-th Algorithm element. Both methods
 * use the element-name constants, so renaming one changes the file format and makes earlier files
 * lose that field on load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Algorithm.Integral
{
    class IntegralLayOut
    {
        /// <summary>
        /// These strings are the exact XML element names shared by saving and loading; XPath
        /// lookups in LoadLayOut are case-sensitive, so the spelling must stay identical on both
        /// sides.
        /// </summary>
        private const string XML_Algorithm = "Algorithm";
        private const string XML_Name = "Name";
        private const string XML_Unit = "Unit";
        private const string XML_Coief = "Coief";
        private const string XML_RankCount = "RankCount";
        private const string XML_DownFreq = "DownFreq";
        private const string XML_UseSmooth = "UseSmooth";
        private const string XML_Signal = "Signal";
        private const string XML_SignalType = "SignalType";
        private const string XML_MachineId = "MachineId";
        private const string XML_ChnId = "ChnId";
        /// <summary>
        /// 保存布局
        /// </summary>
        public static void SaveLayOut(string LayOutFilePath, List<WpfIntegralAlgorithm> lstWpfIntegralAlgorithm)
        {
            // Deleting first means the written file holds only the current list; nothing from an
            // earlier layout is kept or merged.
            if (File.Exists(LayOutFilePath))
            {
                File.Delete(LayOutFilePath);
            }

            //创建配置文件
            XmlDocument doc = new XmlDocument();
            // The declaration node is appended before Root so it sits at the very start of the
            // document.
            doc.AppendChild(doc.CreateNode(XmlNodeType.XmlDeclaration, null, null));
            XmlElement rot = doc.CreateElement("Root");
            doc.AppendChild(rot);
            //添加各个集成算法
            for (int i = 0; i < lstWpfIntegralAlgorithm.Count; i++)
            {
                // Each list entry becomes its own Algorithm element, and entries are appended in
                // list order, which is the index order LoadLayOut restores.
                XmlElement nodeAlgorithm = doc.CreateElement(XML_Algorithm);
                WpfIntegralAlgorithm wpfIntegralAlgorithm = lstWpfIntegralAlgorithm[i];

                XmlElement nodeName = doc.CreateElement(XML_Name);
                nodeName.InnerText = wpfIntegralAlgorithm.Name;
                nodeAlgorithm.AppendChild(nodeName);

                nodeName = doc.CreateElement(XML_Unit);
                nodeName.InnerText = wpfIntegralAlgorithm.Unit;
                nodeAlgorithm.AppendChild(nodeName);

                nodeName = doc.CreateElement(XML_Coief);
                // The floats and the bool are written with the current culture's ToString. The
                // loader parses them through ObdeVio.ExtFun, so a file saved under one decimal
                // separator may not read back the same under another.
                nodeName.InnerText = wpfIntegralAlgorithm.Coief.ToString();
                nodeAlgorithm.AppendChild(nodeName);

                nodeName = doc.CreateElement(XML_RankCount);
                nodeName.InnerText = wpfIntegralAlgorithm.RankCount.ToString();
                nodeAlgorithm.AppendChild(nodeName);

                nodeName = doc.CreateElement(XML_DownFreq);
                nodeName.InnerText = wpfIntegralAlgorithm.DownFreq.ToString();
                nodeAlgorithm.AppendChild(nodeName);

                nodeName = doc.CreateElement(XML_UseSmooth);
                nodeName.InnerText = wpfIntegralAlgorithm.UseSmooth.ToString();
                nodeAlgorithm.AppendChild(nodeName);

                XmlElement nodeSignal = doc.CreateElement(XML_Signal);
                nodeAlgorithm.AppendChild(nodeSignal);
                // When no signal is selected, all three identifiers are written as -1, so a reader
                // gets -1 in lstSignalType, lstMachineId and lstChnId for that entry.
                int signalType = -1, machineId = -1, chnId = -1;
                // SelectedSignal itself is dereferenced here, so it must not be null; only its
                // Signal may be null.
                Signal signal = wpfIntegralAlgorithm.SelectedSignal.Signal;//当前选择
                if (signal != null)
                {
                    signalType = signal.GetSignalType();
                    machineId = signal.GetMachineID();
                    chnId = signal.GetMacChnID();
                }
                XmlElement nodeSignalName = doc.CreateElement(XML_SignalType);
                nodeSignalName.InnerText = signalType.ToString();
                nodeSignal.AppendChild(nodeSignalName);

                nodeSignalName = doc.CreateElement(XML_MachineId);
                nodeSignalName.InnerText = machineId.ToString();
                nodeSignal.AppendChild(nodeSignalName);

                nodeSignalName = doc.CreateElement(XML_ChnId);
                nodeSignalName.InnerText = chnId.ToString();
                nodeSignal.AppendChild(nodeSignalName);

                rot.AppendChild(nodeAlgorithm);
            }

            // With an empty list the file contains just an empty Root element, which LoadLayOut
            // reads as success with nine empty lists.
            doc.Save(LayOutFilePath);
        }
        /// <summary>
        /// 加载指定路径LayOut
        /// </summary>
        public static bool LoadLayOut(string LayOutFilePath, out List<string> lstName, out List<string> lstUnit, out List<float> lstCoief,
                out List<int> lstRankCount, out List<float> lstDownFreq, out List<bool> lstUseSmooth, out List<int> lstSignalType,
                out List<int> lstMachineId, out List<int> lstChnId)
        {
            // All out lists are created before any early return, so callers always receive
            // non-null lists, empty when false is returned early.
            lstName = new List<string>();
            lstUnit = new List<string>();
            lstCoief = new List<float>();
            lstRankCount = new List<int>();
            lstDownFreq = new List<float>();
            lstUseSmooth = new List<bool>();
            lstSignalType = new List<int>();
            lstMachineId = new List<int>();
            lstChnId = new List<int>();
            //如果层次配置文件不存在，则不处理
            if (!File.Exists(LayOutFilePath))
            {
                // A missing file is not an error here; it simply yields false and empty lists.
                return false;
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external resources such as a DTD the file
            // might reference.
            doc.XmlResolver = null;
            doc.Load(LayOutFilePath);

            //读取layout
            XmlNode root = doc.SelectSingleNode("Root");
            // Only a top-level element named Root matches; a file whose document element has
            // another name yields false.
            if (root == null)
            {
                return false;
            }
            XmlNodeList xnlAlg = root.SelectNodes(XML_Algorithm);

            for (int i = 0; xnlAlg != null && i < xnlAlg.Count; i++)
            {
                XmlNode node = xnlAlg[i];
                XmlNode nodeName = node.SelectSingleNode(XML_Name);
                // Each of the six scalar fields is added only if its element exists, so a missing
                // element leaves that list shorter than the others and later values no longer line
                // up by index.
                if (nodeName != null)
                {
                    lstName.Add(nodeName.InnerText);
                }                
                nodeName = node.SelectSingleNode(XML_Unit);
                if (nodeName != null)
                {
                    lstUnit.Add(nodeName.InnerText);
                }                
                nodeName = node.SelectSingleNode(XML_Coief);
                if (nodeName != null)
                {
                    lstCoief.Add(ObdeVio.ExtFun.ToFloat(nodeName.InnerText));
                }                
                nodeName = node.SelectSingleNode(XML_RankCount);
                if (nodeName != null)
                {
                    lstRankCount.Add(ObdeVio.ExtFun.ToInt(nodeName.InnerText));
                }                
                nodeName = node.SelectSingleNode(XML_DownFreq);
                if (nodeName != null)
                {
                    lstDownFreq.Add(ObdeVio.ExtFun.ToFloat(nodeName.InnerText));
                }                
                nodeName = node.SelectSingleNode(XML_UseSmooth);
                if (nodeName != null)
                {
                    lstUseSmooth.Add(ObdeVio.ExtFun.ToBool(nodeName.InnerText));
                }

                // The Signal values use Convert.ToInt32 instead of ObdeVio.ExtFun, so text that is
                // not an integer throws FormatException out of this method; exactly one value per
                // Algorithm element is added to each of these three lists.
                XmlNode nodeSignal = node.SelectSingleNode(XML_Signal);
                nodeName = nodeSignal.SelectSingleNode(XML_SignalType);
                lstSignalType.Add(Convert.ToInt32(nodeName.InnerText));
                nodeName = nodeSignal.SelectSingleNode(XML_MachineId);
                lstMachineId.Add(Convert.ToInt32(nodeName.InnerText));
                nodeName = nodeSignal.SelectSingleNode(XML_ChnId);
                lstChnId.Add(Convert.ToInt32(nodeName.InnerText));
            }

            // Example: with three Algorithm elements where one lacks Unit, lstName has 3 entries
            // and lstUnit has 2, so this returns false even though the lists stay filled.
            if (lstName.Count != lstUnit.Count || lstName.Count != lstCoief.Count || lstName.Count != lstRankCount.Count
                || lstName.Count != lstDownFreq.Count || lstName.Count != lstSignalType.Count || lstName.Count != lstMachineId.Count || lstName.Count != lstChnId.Count)
            {
                return false;
            }

            // True means the compared lists have equal length, so callers can index them together.
            return true;
        }
    }
}
