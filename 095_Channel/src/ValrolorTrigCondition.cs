/*
 * Holds a jump flag, a jump count and an ordered list of LevelTrigCondition entries, and moves
 * them to and from XML. Save writes the flag as 1 or 0, then the count, then one
 * LevelTrigCondition element per list item in list order. Load empties the list and rebuilds it
 * from the node's children through SetValue, so list order follows element order.
 */
using System.Collections.Generic;
using System.Xml;
namespace Channel
{
    public class ValrolorTrigCondition
    {
        public const string XML_VALROLOR_TRIGCONDITION     = "ValrolorTrigCondition";

        protected const string XML_JUMP                     = "Jump";

        protected const string XML_JUMPCOUNT = "JumpCount";            // 跳转次数

        public bool m_bJump = false;
        public int m_JumpCount = 50;

        public List<LevelTrigCondition> m_TrigCondition = new List<LevelTrigCondition>();

        public ValrolorTrigCondition Clone()
        {
            // MemberwiseClone would leave both objects sharing one list, so the copy gets a new
            // list holding each entry's own Clone.
            ValrolorTrigCondition Condition = (ValrolorTrigCondition)this.MemberwiseClone();
            Condition.m_TrigCondition = new List<LevelTrigCondition>();
            for (int i = 0; i < this.m_TrigCondition.Count; i++)
            {
                Condition.m_TrigCondition.Add(this.m_TrigCondition[i].Clone());
            }
            return Condition;
        }

        public void Save(XmlElement node)
        {
            XmlElement element;

            element = node.OwnerDocument.CreateElement(XML_JUMP);
            int nValue = m_bJump ? 1 : 0;
            element.InnerText = nValue.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_JUMPCOUNT);
            element.InnerText = m_JumpCount.ToString();
            node.AppendChild(element);

            for (int i = 0; i < this.m_TrigCondition.Count; i++)
            {
                element = node.OwnerDocument.CreateElement("LevelTrigCondition");
                m_TrigCondition[i].Save(element);
                node.AppendChild(element);
            }
        }

        public void Load(XmlNode node)
        {
            // Clearing first keeps a repeated load from appending onto entries already present;
            // the flag and count are not reset and keep their values when their elements are
            // absent.
            this.m_TrigCondition.Clear();
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }

        }

        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            LevelTrigCondition trig;
            switch (strName)
            {
                case XML_JUMP:
                    {
                        int value;
                        int.TryParse(strValue, out value);
                        // Only an exact 1 sets the flag; "0", "2" or unparsable text (which
                        // TryParse turns into 0) all give false.
                        m_bJump = (value == 1);
                        break;
                    }
                case XML_JUMPCOUNT:
                    {
                        int value;
                        // Unparsable text makes value 0, so the count becomes 0 rather than
                        // staying at its default of 50.
                        int.TryParse(strValue, out value);
                        m_JumpCount = value;                        
                        break;
                    }
                // Each matching element adds a new entry, so three such elements give three items
                // in document order.
                case "LevelTrigCondition":
                    {
                        trig = new LevelTrigCondition();
                        trig.Load(node);
                        this.m_TrigCondition.Add(trig);
                        break;
                    }
                default:
                    break;
            }
        }
    }
}
