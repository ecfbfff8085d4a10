/*
 * Keeps a long cycle count and stores it as a child element of a signal's XML node, next to
 * whatever the base attribute class reads and writes. Loading reads the child only when it exists.
 * Saving appends the child and then hands the node to the base class.
 */
using System.Xml;

namespace Algorithm
{
    public class CycleCounterAttri : SignalAttri
    {
        protected const string XML_CYCLECOUNT = "CycleCount";

		public long m_nCycleCount;

        public override void LoadSignalAttri(XmlNode node)
        {
		    XmlNode oneNode = null;
			
            oneNode = node.SelectSingleNode(XML_CYCLECOUNT);
            if (null != oneNode)
            {
                // If the text is not a valid long, TryParse writes 0 into m_nCycleCount, so a
                // malformed value resets the count instead of keeping the earlier one.
                long.TryParse(oneNode.InnerText, out m_nCycleCount);
            }
            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri (XmlElement node)
        {
		    XmlElement oneNode = null;
			
            oneNode = node.OwnerDocument.CreateElement(XML_CYCLECOUNT);
            oneNode.InnerText = m_nCycleCount.ToString();
            node.AppendChild(oneNode);

            base.SaveSignalAttri(node);
        }

        public override SignalAttri Clone()
        {
            // The cast needs base.Clone to return an object of this runtime type, or it throws.
            CycleCounterAttri oneAttri = (CycleCounterAttri)base.Clone();

            return oneAttri;
        }
	}
}
