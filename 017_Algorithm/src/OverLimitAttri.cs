/*
 * Adds an over-limit parameter block to a signal's attributes and carries it through XML save,
 * load and cloning. Saving writes the block as a child "OverLimitParam" element and then lets the
 * base class write its own attributes. Loading reads that child only when it exists.
 */
using System.Xml;
using Algorithm;

namespace Algorithm
{
    public class OverLimitAttri : SignalAttri 
    {
        public OverLimitParam m_OverLimitParam;

        public OverLimitAttri()
        {
            m_OverLimitParam = new OverLimitParam();
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement xlt;
            xlt = node.OwnerDocument.CreateElement("OverLimitParam");
            m_OverLimitParam.SaveParm(xlt);
            node.AppendChild(xlt);
            base.SaveSignalAttri(node);

        }

        public override void LoadSignalAttri(XmlNode node)
        {
            XmlNode xlt;
            xlt = node.SelectSingleNode("OverLimitParam");
            // XML without this element leaves the default parameters made in the constructor
            // unchanged.
            if (xlt != null)
            {
                m_OverLimitParam.LoadParam(xlt);
            }

            base.LoadSignalAttri(node);
        }

        public override SignalAttri Clone()
        {
            OverLimitAttri Ot;

            Ot = (OverLimitAttri)base.Clone();
            // The field is replaced with the parameter's own Clone result instead of keeping what
            // base.Clone left in it.
            Ot.m_OverLimitParam = m_OverLimitParam.Clone();

            return Ot;
        }

        
    }
}
