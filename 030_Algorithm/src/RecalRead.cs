/*
 * Holds two plain data classes with public fields and no logic, plus SerialNumberManage, which
 * maps channel IDs to stored serial strings. The constructor loads ChannelSerialNumber.xml from
 * the config directory into a dictionary. SaveChannelSerialNumber writes a file with a new
 * GUID-based serial for every channel index. GetHardWareSerialNumber computes a channel ID and a
 * suffix from the machine, channel, cell and channel style. It returns the stored serial plus that
 * suffix, or a new GUID when the ID has no stored entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObdeVio;


namespace Algorithm
{
    public class RecalRead
    {
        public TimeGroup group;
        public int nOneDataBytes;
        public int nInstantIndex;
        public long nStart;
        public int nCount;
        public SampleData sampledata;
        public bool bRead;
        public List<SampleData> samples = new List<SampleData>();
    }
    public class CPickDataParam
    {
        public TimeGroup group;
        public AnalysisTime analysisTime;
        public int nInstantIndex;
        public long lPos;
        public int nPerChnCount;
        public byte[] data;
        public int nOneDataBytes;
    }
    public class SerialNumberManage
    {
        protected const string XML_SERIALNUMBER = "SerialNumber";
        protected const string XML_ANALOG = "Analog";
        protected const string XML_CHNID = "ChnID";
        protected const string XML_NUMBER = "SerialNumber";

        /// <summary>
        /// Keys are channel IDs parsed from the ChnID attribute; values are the raw serial text.
        /// </summary>
        protected Dictionary<int , string> m_dicAnalog;
        public SerialNumberManage()
        {
            m_dicAnalog = new Dictionary<int, string>();
            // If the file is missing, the dictionary stays empty and every serial lookup falls
            // back to a new GUID.
            string filePath = Path.Combine(ObdeVio.Utility.CfgDir, "ChannelSerialNumber.xml");
            ReadChannelSerialNumber(filePath);
        }
        public void SaveChannelSerialNumber(string strFilePath)
        {
            //创建XML的创建者            
            System.Xml.XmlElement root;//根节点
            System.Xml.XmlDocument savedXml = ObdeVio.Utility.NewXmlDoc(XML_SERIALNUMBER, out root);
            System.Xml.XmlElement node;
            // Writes one Analog element per index from 0 to MAX_CHANNEL_NUM - 1; index 5, for
            // example, gets "<new guid>_5". The in-memory dictionary is not updated by this.
            for (int i = 0; i < DHConstants.MAX_CHANNEL_NUM; i++)
            {
                node = root.OwnerDocument.CreateElement(XML_ANALOG);
                node.SetAttribute(XML_CHNID, i.ToString());
                string strGuid = Guid.NewGuid().ToString()+ "_" + i.ToString();
                node.SetAttribute(XML_NUMBER, strGuid);
                root.AppendChild(node);
            }
            savedXml.Save(strFilePath);
            savedXml = null;
            root = null;
            node = null;
        }
        public bool ReadChannelSerialNumber(string strFilePath)
        {
            // Cleared first, so a failed read leaves the dictionary empty rather than holding
            // stale entries.
            m_dicAnalog.Clear();
            if (!File.Exists(strFilePath))
                return false;
            System.Xml.XmlNode root = ObdeVio.Utility.GetXmlNode(strFilePath, XML_SERIALNUMBER);
            // A missing root element also returns false with nothing loaded.
            if (root == null || root.ChildNodes == null)
                return false;
            // 获取
            for (int i = 0; i < root.ChildNodes.Count; i++)
            {
                SetSerialValue(root.ChildNodes[i]);
            }
            return true;
        }
        protected void SetSerialValue(System.Xml.XmlNode node)
        {
            // Only Analog elements are read; any other child is ignored.
            switch (node.Name)
            {
                case XML_ANALOG:
                    System.Xml.XmlNode chnID = node.Attributes.GetNamedItem(XML_CHNID);
                    System.Xml.XmlNode snXNode = node.Attributes.GetNamedItem(XML_NUMBER);
                    // Elements missing either attribute are skipped.
                    if (chnID != null && snXNode != null)
                    {
                        int nchnID = 0;
                        // If ChnID does not parse, nchnID is 0 and the entry lands under key 0; a
                        // repeated ID overwrites the earlier one.
                        int.TryParse(chnID.InnerText, out nchnID);
                        m_dicAnalog[nchnID] = snXNode.InnerText;

                    }
                    break;
                default:
                    break;
            }
        }

        public string GetHardWareSerialNumber(int nChannelsPerCase, int nChannelStyle, Channel.HardChannel channel, bool bExtra=false)
        {
            string strSerialNumber = "";
            int id = 0;
            string strfixe1 = "";
            // Default ID is machine * channels-per-case + channel; for example, 16 per case,
            // machine 1, channel 3 gives 19.
            id = channel.m_nMachineID * nChannelsPerCase + channel.m_nMacChnID;
            // The suffix starts as machine-channel-cell, for example "1-3-0".
            strfixe1 = string.Format("{0}-{1}-{2}",channel.m_nMachineID, channel.m_nMacChnID, channel.m_nCellID);
            int nmutip = 1;
            switch (nChannelStyle)
            {
                case DHConstants.CHNTYPE_KEYPHASE:
                    nmutip = DHConstants.MAX_SLAVE_CHANNELS;
                    // Key-phase channels fold the cell into the ID, with each channel owning
                    // MAX_SLAVE_CHANNELS slots.
                    id = channel.m_nMachineID * nChannelsPerCase + channel.m_nMacChnID * nmutip + channel.m_nCellID;
                    // bExtra only changes the suffix for key-phase, IO and pulse channels.
                    if (bExtra)
                        strfixe1 += "_ExtraRennelia";
                    else
                        strfixe1 += "_Rennelia";
                    break;
                case DHConstants.CHNTYPE_IO:
                    if (bExtra)
                        strfixe1 += "_ExtraIO";
                    else
                        strfixe1 += "_IO";
                    break;
                case DHConstants.CHNTYPE_AO:
                    strfixe1 += "_AO";
                    break;
                case DHConstants.CHNTYPE_GPS:
                    strfixe1 += "_GPS";
                    break;
                case DHConstants.CHNTYPE_ANALOG:
                    strfixe1 += "_AI";
                    break;
                case DHConstants.CHNTYPE_CAN:
                    strfixe1 += "_CAN";
                    break;
                case DHConstants.CHNTYPE_FLEXRAY:
                    strfixe1 += "_FlexRay";
                    break;
                case DHConstants.CHNTYPE_SOUND:
                    strfixe1 += "_Audio";
                    break;
                case DHConstants.CHNTYPE_VIDEO:
                    strfixe1 += "_Video";
                    if (!channel.m_bAssicateInstrument) strfixe1 += "_NotAssicate";
                    break;
                case DHConstants.CHNTYPE_PLUS:
                    if (bExtra)
                        strfixe1 += "_ExtraPlus";
                    else
                        strfixe1 += "_Plus";
                    break;
                case DHConstants.CHNTYPE_OUT:
                    strfixe1 += "_OutData";
                    break;
                case DHConstants.CHNTYPE_OUT_STAT_DATA:
                    strfixe1 += "_OutStatData";
                    break;
                case DHConstants.CHNTYPE_DIG:
                    strfixe1 += "_Dig";
                    break;
                case DHConstants.CHNTYPE_WIFI:
                    strfixe1 += "_WiFi";
                    break;
                case DHConstants.CHNTYPE_VALROLOR_IO:
                    strfixe1 += "_ValrolorIO";
                    break;
                // Unknown styles keep the bare machine-channel-cell suffix.
                default:
                    break;
            }
            if (strfixe1 == "" )
            {
                Guid sguid = Guid.NewGuid();
                strSerialNumber = sguid.ToString();
            }
            else if (m_dicAnalog.ContainsKey(id))
            {
                // For example, a stored serial S for ID 19 on an analog channel gives S +
                // "1-3-0_AI".
                strSerialNumber = m_dicAnalog[id]+ strfixe1;
            }
            else
            {
                // An ID with no stored serial gets a new GUID on every call, so the result differs
                // between calls.
                strSerialNumber = Guid.NewGuid().ToString();
            }          
            return strSerialNumber;
        }

      }
}
