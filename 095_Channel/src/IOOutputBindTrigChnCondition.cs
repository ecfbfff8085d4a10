/*
 * Holds the settings that tie an IO output to a trigger channel, and turns them into and out of
 * XML child elements. Save writes one child element per field under a caller-supplied node, while
 * Load walks that node's children and SetValue dispatches each one by element name, so element
 * order does not matter on reading. Clone gives a copy whose two Channel_Key fields are fresh
 * objects rather than shared ones.
 */
using System.Xml;

namespace Channel
{
    public class IOOutputBindTrigChnCondition
    {
        public const string XML_IOOUTPUT_BINDTRIGCHN_CONDITION    =     "IOOutputTrigCondition";

        protected const string IOINDEX = "IOIndex";
        protected const string TRIGGER_LEVEL = "TriggerLevel";
        
        protected const string IOCHN = "IOChn";
        protected const string ANALOGCHN = "AnalogChn";
        protected const string TRIGOUTSTATUS = "TrigOutStatus";

		protected const string DWCTRLSTATUS = "DWCtrlStatus";

        public int m_IOIndex;

        public Channel_Key m_IOChn;
        public Channel_Key m_AnalogChn;

        public float m_fltTriggerLevel;
        public bool m_bTrigOutOne;

		public bool m_DWCtrlStatus;

        /// <summary>
        /// A new condition starts with group ID -1 on both keys and MacChnID -1 on the analog key,
        /// and keeps these until Load or the caller replaces them.
        /// </summary>
        public IOOutputBindTrigChnCondition()
        {
            m_IOChn = new Channel_Key();
            m_AnalogChn = new Channel_Key();

			m_fltTriggerLevel = 0.1f;
			m_bTrigOutOne = true;

			m_DWCtrlStatus = true;

            m_IOChn.m_nChannelGroupID = -1;
            m_AnalogChn.m_nChannelGroupID = -1;
			m_AnalogChn.m_nMacChnID = -1;
        }

        public IOOutputBindTrigChnCondition Clone()
        {
            // MemberwiseClone copies the value fields but would leave both objects sharing the two
            // keys, so each key is replaced with a new Channel_Key filled through Init from this
            // object's key.
            IOOutputBindTrigChnCondition IOOutputTrig = (IOOutputBindTrigChnCondition)this.MemberwiseClone();
            IOOutputTrig.m_IOChn = new Channel_Key();
            IOOutputTrig.m_IOChn.Init(this.m_IOChn);
            IOOutputTrig.m_AnalogChn = new Channel_Key();
            IOOutputTrig.m_AnalogChn.Init(this.m_AnalogChn);
            return IOOutputTrig;
        }

        /// <summary>
        /// Appends six child elements to node: the two keys get nested elements filled by
        /// Channel_Key.Save, and the rest hold ToString text, for example bools as "True" or
        /// "False", which bool.TryParse reads back.
        /// </summary>
        public void Save(XmlElement node)
        {
            XmlElement element = null;

            element = node.OwnerDocument.CreateElement(IOCHN);
            m_IOChn.Save(element);
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(ANALOGCHN);
            m_AnalogChn.Save(element);
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(IOINDEX);
            element.InnerText = m_IOIndex.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(TRIGGER_LEVEL);
            element.InnerText = m_fltTriggerLevel.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(TRIGOUTSTATUS);
            element.InnerText = m_bTrigOutOne.ToString();
            node.AppendChild(element);

			element = node.OwnerDocument.CreateElement(DWCTRLSTATUS);
			element.InnerText = m_DWCtrlStatus.ToString();
			node.AppendChild(element);

        }

        /// <summary>
        /// Fields are not reset first, so a field whose element is missing keeps its current value,
        /// and when a name repeats, the last element wins.
        /// </summary>
        public void Load(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
            
        }

        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case IOINDEX:
                    {
                        // On text that does not parse, TryParse writes 0, so bad text overwrites
                        // the field instead of leaving it unchanged; the bool and float cases
                        // below behave the same way, giving false and 0.
                        int.TryParse(strValue, out m_IOIndex);
                        
                        break;
                    }
                case IOCHN:
                    {
                        m_IOChn.Load(node);
                        break;
                    }
                case ANALOGCHN:
                    {
                        m_AnalogChn.Load(node);
                        break;
                    }
                case TRIGOUTSTATUS:
                    {
                        bool.TryParse(strValue, out m_bTrigOutOne);
                        break;
                    }
                case TRIGGER_LEVEL:
                    {
                        float.TryParse(strValue, out m_fltTriggerLevel);
                        break;
                    }
			    case DWCTRLSTATUS:
				    {
					    bool.TryParse(strValue, out m_DWCtrlStatus);
					    break;
				    }
                // Unknown element names are skipped without error.
                default:
                    {
                    	break;
                    }
            }
        }
    }
}
