/*
 * Holds one batch processing setup for a channel group. The setup has a YL source signal, a list
 * of YB source signals and a list of VirChnSignal destinations, plus a data operator, process data
 * and result buffers. SaveParam writes each signal as a serial number and type pair under named
 * XML children. To restore them, SetNode stores the XML node, and one of the LoadSignal overloads
 * resolves each pair back to a Signal. Clone copies the setup but starts with empty signal and
 * result lists.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    class BatchSignalDeal
    {
        /// <summary>
        /// Element names shared by SaveParam and both LoadSignal overloads; a name must stay the
        /// same on both sides or saved setups no longer resolve their signals.
        /// </summary>
        const string XML_FILENAME = "FileName";
        const string XML_GROUPCHANNELID = "GroupChannelID";
        public const string XML_SIGNALDEAL = "SignalDeal";
        const string XML_YLSOURCESERIAL = "YLSourceSerial";
        const string XML_YLSOURCESIGNALTYPE = "YLSourceSignalType";

        const string XML_YBSIGNALS = "YBSignals";
        const string XML_YBSIGNAL = "YBSignal";
        const string XML_YBSERIAL = "YBSerial";
        const string XML_YBSIGNALTYPE = "YBSignalType";

        const string XML_DESSIGNALS = "DesSignals";
        const string XML_DESSIGNAL = "DesSignal";
        const string XML_DESSERIAL = "DesSerial";
        const string XML_DESSIGNALTYPE = "DesSignalType";

        public int GroupChannelID;
        public List<Signal> m_lstYBSourceSignal;
        /// <summary>
        /// May be null when no signal matched the saved pair, and GetAllSourceSignal then puts null
        /// at index 0.
        /// </summary>
        public Signal m_YLSourceSignal;
        public List<VirChnSignal> m_lstDesSignal;
        public SourceDataOperator m_DataOperator;
        public ProcessData m_ProcessData;


        public string m_FileName;
        public List<float[]> m_lstResData;
        private XmlNode m_Node;

        /// <summary>
        /// Leaves m_FileName null and GroupChannelID at 0; the single-argument LoadSignal can fill
        /// both from XML.
        /// </summary>
        public BatchSignalDeal()
        {
            Init();
        }
        public BatchSignalDeal(int groupchnid)
        {
            GroupChannelID = groupchnid;
            // Builds a name from a new GUID and the group id, e.g. group 3 gives "<guid>_3", so
            // two setups for the same group get different names.
            m_FileName = (Guid.NewGuid()).ToString() + "_" + groupchnid;
            Init();
        }


        private void Init()
        {
            m_lstYBSourceSignal = new List<Signal>();
            m_lstDesSignal = new List<VirChnSignal>();
            m_lstResData = new List<float[]>();
            m_DataOperator = new SourceDataOperator();
            m_DataOperator.SetFileHeadSize(4096);
            m_ProcessData = new ProcessData();
        }

        /// <summary>
        /// Returns a new list with the YL source first and then the YB sources in order, e.g. YL
        /// with [B1, B2] gives [YL, B1, B2].
        /// </summary>
        public List<Signal> GetAllSourceSignal()
        {
            List<Signal> lstAllSourceSignal = new List<Signal>();
            lstAllSourceSignal.Add(m_YLSourceSignal);
            lstAllSourceSignal.AddRange(m_lstYBSourceSignal);
            return lstAllSourceSignal;
        }

        public void Reset(bool _IsOnLineStatus)
        {
            m_ProcessData.Reset();
        }

        /// <summary>
        /// Empties the lists and drops the YL reference, but the lists stay allocated, so the
        /// object can be loaded again.
        /// </summary>
        public void Dispose()
        {
            m_lstYBSourceSignal.Clear();
            m_YLSourceSignal = null;
            m_lstDesSignal.Clear();
            m_lstResData.Clear();
        }

        /// <summary>
        /// True as soon as one destination reports storing data; false for an empty destination
        /// list.
        /// </summary>
        public bool IsStoreData()
        {
            bool bsNeedStore = false;
            foreach (Signal sg in m_lstDesSignal)
            {
                if (sg.IsStoreData())
                {
                    bsNeedStore = true;
                    break;
                }
            }
            return bsNeedStore;
        }

        public void SaveParam(XmlElement element)
        {
            ExtFun.AddChild(element, XML_FILENAME, m_FileName);

            ExtFun.AddChild(element, XML_GROUPCHANNELID, GroupChannelID);

            // With no YL source, an empty serial and type 0 are written, and LoadSignal passes
            // those same values to the lookup when reading them back.
            ExtFun.AddChild(element, XML_YLSOURCESERIAL,
                            (m_YLSourceSignal != null) ? m_YLSourceSignal.GetSerialNumber() : "");

            ExtFun.AddChild(element, XML_YLSOURCESIGNALTYPE,
                (m_YLSourceSignal != null) ? m_YLSourceSignal.GetSignalType() : 0);

            // Container elements are written even for empty lists.
            XmlElement ybsignals = element.OwnerDocument.CreateElement(XML_YBSIGNALS);
            element.AppendChild(ybsignals);
            foreach (Signal signal in m_lstYBSourceSignal)
            {
                XmlElement nodeybsignal = element.OwnerDocument.CreateElement(XML_YBSIGNAL);
                ybsignals.AppendChild(nodeybsignal);
                ExtFun.AddChild(nodeybsignal, XML_YBSERIAL, signal.GetSerialNumber());
                ExtFun.AddChild(nodeybsignal, XML_YBSIGNALTYPE, signal.GetSignalType());
            }

            XmlElement designals = element.OwnerDocument.CreateElement(XML_DESSIGNALS);
            element.AppendChild(designals);
            foreach (Signal signal in m_lstDesSignal)
            {
                XmlElement nodedesignal = element.OwnerDocument.CreateElement(XML_DESSIGNAL);
                designals.AppendChild(nodedesignal);
                ExtFun.AddChild(nodedesignal, XML_DESSERIAL, signal.GetSerialNumber());
                ExtFun.AddChild(nodedesignal, XML_DESSIGNALTYPE, signal.GetSignalType());
            }
        }

        /// <summary>
        /// Must be called before either LoadSignal overload, since they read every value from this
        /// node.
        /// </summary>
        public void SetNode(XmlNode node)
        {
            m_Node = node;
        }

        /// <summary>
        /// Results are appended to the existing lists, so calling this twice without Dispose adds
        /// each signal twice.
        /// </summary>
        public void LoadSignal(ILookupSignal iLookUpSignal)
        {
            ExtFun.GetValue(m_Node, XML_FILENAME, ref m_FileName);

            ExtFun.GetValue(m_Node, XML_GROUPCHANNELID, ref GroupChannelID);

            string strSerialnumber = "";
            ExtFun.GetValue(m_Node, XML_YLSOURCESERIAL, ref strSerialnumber);
            int sigalType = 0;
            ExtFun.GetValue(m_Node, XML_YLSOURCESIGNALTYPE, ref sigalType);
            // The YL source is assigned even when the lookup returns null, unlike the list entries
            // below.
            m_YLSourceSignal = iLookUpSignal.FindSignal(sigalType, strSerialnumber);

            XmlNode nodeybsignals = m_Node.SelectSingleNode(XML_YBSIGNALS);
            if (nodeybsignals != null)
            {
                XmlNodeList ybnodes = nodeybsignals.SelectNodes(XML_YBSIGNAL);
                if (ybnodes != null && ybnodes.Count > 0)
                {
                    for (int i = 0; i < ybnodes.Count; i++)
                    {
                        string strSerial = "";
                        ExtFun.GetValue(ybnodes[i], XML_YBSERIAL, ref strSerial);
                        int StrType = 0;
                        ExtFun.GetValue(ybnodes[i], XML_YBSIGNALTYPE, ref StrType);
                        Signal signal = iLookUpSignal.FindSignal(StrType, strSerial);
                        // Entries with no matching signal are skipped, so the list can be shorter
                        // than the saved one.
                        if (signal != null)
                        {
                            m_lstYBSourceSignal.Add(signal);
                        }
                    }
                }
            }

            XmlNode nodedesignals = m_Node.SelectSingleNode(XML_DESSIGNALS);
            if (nodedesignals != null)
            {
                XmlNodeList desnodes = nodedesignals.SelectNodes(XML_DESSIGNAL);
                if (desnodes != null && desnodes.Count > 0)
                {
                    for (int i = 0; i < desnodes.Count; i++)
                    {
                        string strSerial = "";
                        ExtFun.GetValue(desnodes[i], XML_DESSERIAL, ref strSerial);
                        int StrType = 0;
                        ExtFun.GetValue(desnodes[i], XML_DESSIGNALTYPE, ref StrType);
                        Signal signal = iLookUpSignal.FindSignal(StrType, strSerial);
                        // The is test drops both null results and signals of any other class.
                        if (signal is VirChnSignal)
                        {
                            m_lstDesSignal.Add(signal as VirChnSignal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the same elements as the other overload, but resolves each pair through
        /// Signal.FindSignal together with both time analysis queries. GroupChannelID is not read
        /// here, so it keeps its current value.
        /// </summary>
        public void LoadSignal(ILookupSignal iLookUpSignal, ITimeAnalysisQuery sourceTimeAnalysis,
            ITimeAnalysisQuery desTimeAnalysis)
        {
            ExtFun.GetValue(m_Node, XML_FILENAME, ref m_FileName);

            string strSerialnumber = "";
            ExtFun.GetValue(m_Node, XML_YLSOURCESERIAL, ref strSerialnumber);
            int sigalType = 0;
            ExtFun.GetValue(m_Node, XML_YLSOURCESIGNALTYPE, ref sigalType);
            m_YLSourceSignal = Signal.FindSignal(sigalType, strSerialnumber, iLookUpSignal, sourceTimeAnalysis,
                desTimeAnalysis);

            XmlNode nodeybsignals = m_Node.SelectSingleNode(XML_YBSIGNALS);
            if (nodeybsignals != null)
            {
                XmlNodeList ybnodes = nodeybsignals.SelectNodes(XML_YBSIGNAL);
                if (ybnodes != null && ybnodes.Count > 0)
                {
                    for (int i = 0; i < ybnodes.Count; i++)
                    {
                        string strSerial = "";
                        ExtFun.GetValue(ybnodes[i], XML_YBSERIAL, ref strSerial);
                        int StrType = 0;
                        ExtFun.GetValue(ybnodes[i], XML_YBSIGNALTYPE, ref StrType);
                        Signal signal = Signal.FindSignal(StrType, strSerial, iLookUpSignal, sourceTimeAnalysis, desTimeAnalysis);
                        if (signal != null)
                        {
                            m_lstYBSourceSignal.Add(signal);
                        }
                    }
                }
            }

            XmlNode nodedesignals = m_Node.SelectSingleNode(XML_DESSIGNALS);
            if (nodedesignals != null)
            {
                XmlNodeList desnodes = nodedesignals.SelectNodes(XML_DESSIGNAL);
                if (desnodes != null && desnodes.Count > 0)
                {
                    for (int i = 0; i < desnodes.Count; i++)
                    {
                        string strSerial = "";
                        ExtFun.GetValue(desnodes[i], XML_DESSERIAL, ref strSerial);
                        int StrType = 0;
                        ExtFun.GetValue(desnodes[i], XML_DESSIGNALTYPE, ref StrType);
                        Signal signal = Signal.FindSignal(StrType, strSerial, iLookUpSignal, sourceTimeAnalysis, desTimeAnalysis);
                        if (signal is VirChnSignal)
                        {
                            m_lstDesSignal.Add(signal as VirChnSignal);
                        }
                    }
                }
            }
        }

        public BatchSignalDeal Clone()
        {
            // MemberwiseClone copies every field, so the clone shares the YL source, data
            // operator, process data and XML node with this object. The three lists are then
            // replaced with empty ones, so the clone has no YB or destination signals and no
            // results.
            BatchSignalDeal newSignalDeal = (BatchSignalDeal)MemberwiseClone();
            newSignalDeal.m_lstYBSourceSignal = new List<Signal>();
            newSignalDeal.m_lstDesSignal = new List<VirChnSignal>();
            newSignalDeal.m_lstResData = new List<float[]>();

            return newSignalDeal;
        }
    }
}
