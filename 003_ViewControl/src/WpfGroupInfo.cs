/*
 * Describes one group of up to six signals, three AC and three electric slots named A to C, and
 * saves groups to and loads them from an XML layout file. Each slot is kept twice: as a triple of
 * signal type, machine id and channel id that survives saving, and as a resolved Signal reference.
 * Saving writes the triple read from each non-null Signal. Loading reads the triples back into the
 * int fields, and LoadSignal then matches them against a given signal list, so a slot whose signal
 * is absent ends up null. Index and Background raise PropertyChanged for WPF binding.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media.Animation;
using ObdeVio;
using Display;
using Algorithm;
using System.Xml;
using System.IO;

namespace ViewControl
{
    //组信息
    public class WpfGroupInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// These element names are shared by SaveLayOut and LoadLayOut; renaming one stops files
        /// written with the old name from being read.
        /// </summary>
        private const string XML_GROUPINFO = "GroupInfo";
        private const string XML_Index = "Index";

        private const string XML_ACSignaltypeA = "ACSignaltypeA";
        private const string XML_ACSignaltypeB = "ACSignaltypeB";
        private const string XML_ACSignaltypeC = "ACSignaltypeC";

        private const string XML_ACSignalMachineIdA = "ACSignalMachineIdA";
        private const string XML_ACSignalMachineIdB = "ACSignalMachineIdB";
        private const string XML_ACSignalMachineIdC = "ACSignalMachineIdC";

        private const string XML_ACSignalChnIdA = "ACSignalChnIdA";
        private const string XML_ACSignalChnIdB = "ACSignalChnIdB";
        private const string XML_ACSignalChnIdC = "ACSignalChnIdC";

        private const string XML_ElectricSignaltypeA = "ElectricSignaltypeA";
        private const string XML_ElectricSignaltypeB = "ElectricSignaltypeB";
        private const string XML_ElectricSignaltypeC = "ElectricSignaltypeC";

        private const string XML_ElectricMachineIdA = "ElectricSignalMachineIdA";
        private const string XML_ElectricMachineIdB = "ElectricSignalMachineIdB";
        private const string XML_ElectricMachineIdC = "ElectricSignalMachineIdC";

        private const string XML_ElectricChnIdA = "ElectricSignalChnIdA";
        private const string XML_ElectricChnIdB = "ElectricSignalChnIdB";
        private const string XML_ElectricChnIdC = "ElectricSignalChnIdC";

        private int _Index;//从0开始编号，便于转组
        public int Index
        {
            get { return _Index; }
            set 
            {
                // Events fire only on a real change. XML_Index holds the text Index, so it doubles
                // as the property name, and ShowIndex is raised too because it is computed from
                // Index.
                if (_Index != value)
                {
                    _Index = value;
                    OnPropertyChanged(XML_Index);
                    OnPropertyChanged("ShowIndex");
                }
            }
        }
        public int ShowIndex
        {
            get 
            { 
                return Index + 1; //从1开始编号，便于查看
            }
        }
        public string ShowName
        {
            get
            {
                // The text from MultiLanguage.GetText(51242) is used as a format string with Index
                // + 1 as its only argument, so group Index 2 fills in 3.
                return string.Format(ObdeVio.MultiLanguage.GetText(51242), Index + 1);
            }
        }
        private Brush _bgColor;//背景色	
        public Brush Background
        {
            get { return _bgColor; }
            set
            {
                if (_bgColor != value)
                {
                    _bgColor = value;
                    OnPropertyChanged("Background");
                }
            }
        }

        /// <summary>
        /// -1 marks a triple not read from a layout. LoadLayOut overwrites a slot only when all
        /// three of its elements are present, and LoadSignal uses these values to find the Signal.
        /// </summary>
        public int ACSignalTypeA = -1;
        public int ACSignalTypeB = -1;
        public int ACSignalTypeC = -1;
        public int ACMachineIdA = -1;
        public int ACMachineIdB = -1;
        public int ACMachineIdC = -1;
        public int ACChnIdA = -1;
        public int ACChnIdB = -1;
        public int ACChnIdC = -1;

        public int ElectricSignalTypeA = -1;
        public int ElectricSignalTypeB = -1;
        public int ElectricSignalTypeC = -1;
        public int ElectricMachineIdA = -1;
        public int ElectricMachineIdB = -1;
        public int ElectricMachineIdC = -1;
        public int ElectricChnIdA = -1;
        public int ElectricChnIdB = -1;
        public int ElectricChnIdC = -1;

        /// <summary>
        /// Resolved signals, null when the slot's triple matched nothing in the last LoadSignal.
        /// SaveLayOut writes only the slots whose Signal is non-null.
        /// </summary>
        public Signal ACSignalA;
        public Signal ACSignalB;
        public Signal ACSignalC;
        public Signal ElectricSignalA;
        public Signal ElectricSignalB;
        public Signal ElectricSignalC;

        public WpfGroupInfo()
        {

        }

        /// <summary>
        /// 是否包含信号
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public bool IsUsedSignal(Signal signal)
        {
            bool bExists = false;
            // A match in any one of the six slots counts, AC or electric.
            if (signal == ACSignalA || signal == ACSignalB || signal == ACSignalC || signal == ElectricSignalA || signal == ElectricSignalB || signal == ElectricSignalC)
            {
                bExists = true;
            }
            return bExists;
        }

        #region 配置文件

        public static void SaveLayOut(string LayOutFilePath, List<WpfGroupInfo> lstInfo)
        {
            // Any earlier file is deleted first, so the result holds only the groups in lstInfo;
            // an empty list still writes a file with an empty Root.
            if (File.Exists(LayOutFilePath)) File.Delete(LayOutFilePath);

            XmlDocument xmldoc = new XmlDocument();
            // The declaration comes first, then the single Root element; LoadLayOut looks up Root
            // as the document's top element.
            xmldoc.AppendChild(xmldoc.CreateNode(XmlNodeType.XmlDeclaration, null, null));
            XmlElement xmlRoot = xmldoc.CreateElement("Root");
            xmldoc.AppendChild(xmlRoot);

            // Groups are written in list order; the saved Index element, not the list position,
            // carries each group's number.
            for (int i = 0; i < lstInfo.Count; i++)
            {
                WpfGroupInfo info = lstInfo[i];
                XmlElement groupNode = xmldoc.CreateElement(XML_GROUPINFO);
                SaveLayOut(groupNode, info, xmldoc);
                xmlRoot.AppendChild(groupNode);
            }
            xmldoc.Save(LayOutFilePath);
        }

        public static bool LoadLayOut(string LayOutFilePath, List<Signal> lstSignal, out List<WpfGroupInfo> lstGroupInfo)
        {
            // Assigned before any check, so the out list is empty rather than null on every false
            // return.
            lstGroupInfo = new List<WpfGroupInfo>();
            if (!File.Exists(LayOutFilePath))
            {
                return false;
            }

            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, external resources the file refers to, such as a DTD, are not
            // fetched while loading.
            xmldoc.XmlResolver = null;
            // Malformed XML makes Load throw; the exception is not caught here.
            xmldoc.Load(LayOutFilePath);
            XmlNode pNode = xmldoc.SelectSingleNode("Root");
            // A document without a Root element gives false, while a Root with no GroupInfo
            // children gives an empty list and true.
            if (pNode == null) return false;
            XmlNodeList nodeList = pNode.SelectNodes(XML_GROUPINFO);
            if (nodeList != null && nodeList.Count > 0)
            {
                for (int i = 0; i < nodeList.Count; i++)
                {
                    WpfGroupInfo info = new WpfGroupInfo();
                    // LoadLayOut replaces info with a fresh instance through the ref, so the
                    // object added is the one it built.
                    LoadLayOut(nodeList[i], ref info);
                    lstGroupInfo.Add(info);
                }
            }

            // Signal references are resolved only after every group's triples have been read.
            LoadSignal(lstSignal, ref lstGroupInfo);
            return true;
        }

        /// <summary>
        /// Does a linear search and returns the first signal whose type, machine id and channel id
        /// all match. findSignal is cleared first, so it is null whenever false is returned. A slot
        /// left at -1, -1, -1 matches only a signal that reports those same values.
        /// </summary>
        private static bool GetSignal(List<Signal> lstSignal, int signalType, int machineId, int chnid, ref Signal findSignal)
        {
            bool bGet = false;
            findSignal = null;
            foreach (Signal signal in lstSignal)
            {
                if (signal.GetSignalType() == signalType && signal.GetMachineID() == machineId && signal.GetMacChnID() == chnid)
                {
                    bGet = true;
                    findSignal = signal;
                    break;
                }
            }
            return bGet;
        }

        /// <summary>
        /// Reads one slot's three elements, resetting all outputs to -1 first and stopping at the
        /// first missing one. For example, a node with the type element but no machine element
        /// yields the parsed type, -1, -1 and false; callers then ignore the values.
        /// </summary>
        private static bool GetSignalInfo(XmlNode algNode, string xmlsignaltype, string xmlSignalMachineId, string xmlSignalChnId, ref int signaltype, ref int machindeId, ref int chnid)
        {
            bool bExist = false;
            machindeId = -1;
            signaltype = -1;
            chnid = -1;
            XmlNode signaltypenode = algNode.SelectSingleNode(xmlsignaltype);//信号类型
            if (signaltypenode != null)
            {
                signaltype = ObdeVio.ExtFun.ToInt(signaltypenode.InnerText);
            }
            else
            {
                return bExist;
            }
            XmlNode machineNode = algNode.SelectSingleNode(xmlSignalMachineId);
            if (machineNode != null)
            {
                machindeId = ObdeVio.ExtFun.ToInt(machineNode.InnerText);
            }
            else
            {
                return bExist;
            }
            XmlNode chnNode = algNode.SelectSingleNode(xmlSignalChnId);
            if (chnNode != null)
            {
                chnid = ObdeVio.ExtFun.ToInt(chnNode.InnerText);
            }
            else
            {
                return bExist;
            }
            bExist = true;
            return bExist;
        }

        /// <summary>
        /// Resolves all six slots of every group again against lstSignal, so any reference a slot
        /// held is replaced, or set to null when its triple has no match. The groups are changed in
        /// place and the list itself is never replaced.
        /// </summary>
        public static void LoadSignal(List<Signal> lstSignal, ref List<WpfGroupInfo> lstGroupInfo)
        {
            for (int i = 0; i < lstGroupInfo.Count; i++)
            {
                WpfGroupInfo info = lstGroupInfo[i];
                Signal findSignal = null;
                bool bGet = GetSignal(lstSignal, info.ACSignalTypeA, info.ACMachineIdA, info.ACChnIdA, ref findSignal);
                info.ACSignalA = bGet ? findSignal : null;

                bGet = GetSignal(lstSignal, info.ACSignalTypeB, info.ACMachineIdB, info.ACChnIdB, ref findSignal);
                info.ACSignalB = bGet ? findSignal : null;

                bGet = GetSignal(lstSignal, info.ACSignalTypeC, info.ACMachineIdC, info.ACChnIdC, ref findSignal);
                info.ACSignalC = bGet ? findSignal : null;
                
                
                bGet = GetSignal(lstSignal, info.ElectricSignalTypeA, info.ElectricMachineIdA, info.ElectricChnIdA, ref findSignal);
                info.ElectricSignalA = bGet ? findSignal : null;

                bGet = GetSignal(lstSignal, info.ElectricSignalTypeB, info.ElectricMachineIdB, info.ElectricChnIdB, ref findSignal);
                info.ElectricSignalB = bGet ? findSignal : null;

                bGet = GetSignal(lstSignal, info.ElectricSignalTypeC, info.ElectricMachineIdC, info.ElectricChnIdC, ref findSignal);
                info.ElectricSignalC = bGet ? findSignal : null;
            }
        }

        /// <summary>
        /// Always writes the Index element, then three elements for each non-null slot. A null slot
        /// writes nothing, so on reload GetSignalInfo fails for it and its ints stay -1. Example:
        /// an ACSignalA with type 3, machine 1 and channel 5 yields ACSignaltypeA = 3,
        /// ACSignalMachineIdA = 1 and ACSignalChnIdA = 5. LoadLayOut reads these back into
        /// ACSignalTypeA, ACMachineIdA and ACChnIdA.
        /// </summary>
        public static void SaveLayOut(XmlElement groupNode, WpfGroupInfo info, XmlDocument doc)
        {

            XmlElement pNode = doc.CreateElement(XML_Index);
            pNode.InnerText = info.Index.ToString();
            groupNode.AppendChild(pNode);

            // Shared by all six blocks; each block overwrites all three before writing, so no
            // value carries over from the previous slot.
            int signaltype = -1;
            int machindeId = -1;
            int chnid = -1;//设备中的通道

            if (info.ACSignalA != null)
            {
                signaltype = info.ACSignalA.GetSignalType();
                machindeId = info.ACSignalA.GetMachineID();
                chnid = info.ACSignalA.GetMacChnID();

                pNode = doc.CreateElement(XML_ACSignaltypeA);
                pNode.InnerText = signaltype.ToString();
                groupNode.AppendChild(pNode);

                pNode = doc.CreateElement(XML_ACSignalMachineIdA);
                pNode.InnerText = machindeId.ToString();
                groupNode.AppendChild(pNode);

                pNode = doc.CreateElement(XML_ACSignalChnIdA);
                pNode.InnerText = chnid.ToString();
                groupNode.AppendChild(pNode);
            }


            if (info.ACSignalB != null)
            {
                signaltype = info.ACSignalB.GetSignalType();
                machindeId = info.ACSignalB.GetMachineID();
                chnid = info.ACSignalB.GetMacChnID();

                pNode = doc.CreateElement(XML_ACSignaltypeB);
                pNode.InnerText = signaltype.ToString();
                groupNode.AppendChild(pNode);

                pNode = doc.CreateElement(XML_ACSignalMachineIdB);
                pNode.InnerText = machindeId.ToString();
                groupNode.AppendChild(pNode);

                pNode = doc.CreateElement(XML_ACSignalChnIdB);
                pNode.InnerText = chnid.ToString();
                groupNode.AppendChild(pNode);
            }

            if (info.ACSignalC != null)
            {

                signaltype = info.ACSignalC.GetSignalType();
                machindeId = info.ACSignalC.GetMachineID();
                chnid = info.ACSignalC.GetMacChnID();

                pNode = doc.CreateElement(XML_ACSignaltypeC);
                pNode.InnerText = signaltype.ToString();
                groupNode.AppendChild(pNode);

                pNode = doc.CreateElement(XML_ACSignalMachineIdC);
                pNode.InnerText = machindeId.ToString();
                groupNode.AppendChild(pNode);

                pNode = doc.CreateElement(XML_ACSignalChnIdC);
                pNode.InnerText = chnid.ToString();
                groupNode.AppendChild(pNode);
            }

            if (info.ElectricSignalA != null)
            {
                signaltype = info.ElectricSignalA.GetSignalType();
                machindeId = info.ElectricSignalA.GetMachineID();
                chnid = info.ElectricSignalA.GetMacChnID();

                pNode = doc.CreateElement(XML_ElectricSignaltypeA);
                pNode.InnerText = signaltype.ToString();
                groupNode.AppendChild(pNode);

                pNode = doc.CreateElement(XML_ElectricMachineIdA);
                pNode.InnerText = machindeId.ToString();
                groupNode.AppendChild(pNode);

                pNode = doc.CreateElement(XML_ElectricChnIdA);
                pNode.InnerText = chnid.ToString();
                groupNode.AppendChild(pNode);
            }


            if (info.ElectricSignalB != null)
            {
                signaltype = info.ElectricSignalB.GetSignalType();
                machindeId = info.ElectricSignalB.GetMachineID();
                chnid = info.ElectricSignalB.GetMacChnID();

                pNode = doc.CreateElement(XML_ElectricSignaltypeB);
                pNode.InnerText = signaltype.ToString();
                groupNode.AppendChild(pNode);

                pNode = doc.CreateElement(XML_ElectricMachineIdB);
                pNode.InnerText = machindeId.ToString();
                groupNode.AppendChild(pNode);

                pNode = doc.CreateElement(XML_ElectricChnIdB);
                pNode.InnerText = chnid.ToString();
                groupNode.AppendChild(pNode);
            }

            if (info.ElectricSignalC != null)
            {

                signaltype = info.ElectricSignalC.GetSignalType();
                machindeId = info.ElectricSignalC.GetMachineID();
                chnid = info.ElectricSignalC.GetMacChnID();

                pNode = doc.CreateElement(XML_ElectricSignaltypeC);
                pNode.InnerText = signaltype.ToString();
                groupNode.AppendChild(pNode);

                pNode = doc.CreateElement(XML_ElectricMachineIdC);
                pNode.InnerText = machindeId.ToString();
                groupNode.AppendChild(pNode);

                pNode = doc.CreateElement(XML_ElectricChnIdC);
                pNode.InnerText = chnid.ToString();
                groupNode.AppendChild(pNode);
            }
        }

        public static void LoadLayOut(XmlNode algNode, ref WpfGroupInfo info)
        {
            // Any incoming instance is discarded; the caller gets a new group with all ints at -1
            // and no signals.
            info = new WpfGroupInfo();
            XmlNode pNode = algNode.SelectSingleNode(XML_Index);
            // Without an Index element the group keeps Index 0.
            if (pNode != null)
            {
                info.Index = ObdeVio.ExtFun.ToInt(pNode.InnerText);
            }
            int signaltypeA = -1;
            int machindeIdA = -1;
            int chnIdA = -1;//设备通道

            // The same three locals serve every slot, because GetSignalInfo resets them to -1 on
            // each call. A slot is copied only when all three of its elements were found.
            bool bret = GetSignalInfo(algNode, XML_ACSignaltypeA, XML_ACSignalMachineIdA, XML_ACSignalChnIdA, ref signaltypeA, ref machindeIdA, ref chnIdA);
            if (bret)
            {
                info.ACSignalTypeA = signaltypeA;
                info.ACMachineIdA = machindeIdA;
                info.ACChnIdA = chnIdA;
            }

            bret = GetSignalInfo(algNode, XML_ACSignaltypeB, XML_ACSignalMachineIdB, XML_ACSignalChnIdB, ref signaltypeA, ref machindeIdA, ref chnIdA);
            if (bret)
            {
                info.ACSignalTypeB = signaltypeA;
                info.ACMachineIdB = machindeIdA;
                info.ACChnIdB = chnIdA;
            }

            bret = GetSignalInfo(algNode, XML_ACSignaltypeC, XML_ACSignalMachineIdC, XML_ACSignalChnIdC, ref signaltypeA, ref machindeIdA, ref chnIdA);
            if (bret)
            {
                info.ACSignalTypeC = signaltypeA;
                info.ACMachineIdC = machindeIdA;
                info.ACChnIdC = chnIdA;
            }

            bret = GetSignalInfo(algNode, XML_ElectricSignaltypeA, XML_ElectricMachineIdA, XML_ElectricChnIdA, ref signaltypeA, ref machindeIdA, ref chnIdA);
            if (bret)
            {
                info.ElectricSignalTypeA = signaltypeA;
                info.ElectricMachineIdA = machindeIdA;
                info.ElectricChnIdA = chnIdA;
            }

            bret = GetSignalInfo(algNode, XML_ElectricSignaltypeB, XML_ElectricMachineIdB, XML_ElectricChnIdB, ref signaltypeA, ref machindeIdA, ref chnIdA);
            if (bret)
            {
                info.ElectricSignalTypeB = signaltypeA;
                info.ElectricMachineIdB = machindeIdA;
                info.ElectricChnIdB = chnIdA;
            }

            bret = GetSignalInfo(algNode, XML_ElectricSignaltypeC, XML_ElectricMachineIdC, XML_ElectricChnIdC, ref signaltypeA, ref machindeIdA, ref chnIdA);
            if (bret)
            {
                info.ElectricSignalTypeC = signaltypeA;
                info.ElectricMachineIdC = machindeIdA;
                info.ElectricChnIdC = chnIdA;
            }
        }
        #endregion


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// PropertyChanged is null while nothing is subscribed, so it is checked before being
        /// raised.
        /// </summary>
        private void OnPropertyChanged(String name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
