/*
 * Holds one extended danger type per team. A single legacy byte serves team 0 and any index past
 * the end of the list, and a per-team byte list holds at least seven entries after construction or
 * Load. Save writes the legacy value and then each list entry as child XML elements. Load reads
 * those children back through SetValue and pads the list with zeros. Clone gives the copy its own
 * list.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Channel
{
    public class ExtraCondition
    {
        public const string EXTRACONDITION = "ExtraCondition";
        public const string EXTRATYPE = "ExtraType";
        public const string GROUP_EXTRATYPE = "GroupExtraType";

        public const int TTL_HIGH_LEVEL_TRIG = 0; // 高电平
        public const int TTL_LOW_LEVEL_TRIG = 1;  // 低电平
        public const int TTL_UP_LEVEL_TRIG = 2;   // 上升沿
        public const int TTL_DOWN_LEVEL_TRIG = 3;  // 下降沿


        /// <summary>
        /// GetExtraType and ChangeExtraType use this field for team 0, so list index 0 is not read
        /// by GetExtraType.
        /// </summary>
        protected byte m_nExtraType; // 扩展危险类型 ---- 老数据
        protected List<byte> m_lstExtraType; // 扩展危险类型
      
        public void Save(XmlElement node)
        {
            XmlElement element = null;
            element = node.OwnerDocument.CreateElement(EXTRATYPE);
            element.InnerText = m_nExtraType.ToString();
            node.AppendChild(element);
            for (int i = 0; i < m_lstExtraType.Count; i++)
            {
                element = node.OwnerDocument.CreateElement(GROUP_EXTRATYPE);
                element.InnerText = m_lstExtraType[i].ToString();
                node.AppendChild(element);
            }
        }

        public void Load(XmlNode node)
        {
            // Clearing first removes the seven constructor zeros; otherwise loaded entries would
            // be appended after them.
            m_lstExtraType.Clear();
            for (int i = 0; i < node.ChildNodes.Count; ++i)
            {
                SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
            if (m_lstExtraType.Count >= 7)
            {
                return;
            }
            // For example, three GroupExtraType elements give temp 4, which fills indexes 3 to 6
            // with zero.
            int temp = 7 - m_lstExtraType.Count;
            for (int i = 0; i < temp; ++i)
            {
                m_lstExtraType.Add(0x00);
            }

        }

        public byte GetExtraType(int teamID)
        {
            // For example, with seven entries, teamID 3 reads index 3 and teamID 9 falls back to
            // the legacy byte.
            return (teamID == 0 || teamID >= m_lstExtraType.Count) ? m_nExtraType : m_lstExtraType[teamID];
        }

    

        public void ChangeExtraType(int teamID, byte extraType)
        {
            if (teamID == 0)
            {
                m_nExtraType = extraType;
                return;
            }
            if (teamID < m_lstExtraType.Count)
            {
                m_lstExtraType[teamID] = extraType;
                return;
            }
            // An index past the list writes the legacy byte, which matches GetExtraType's
            // fallback, so a later read of that team returns it.
            m_nExtraType = extraType;
        }


        protected void SetValue(string strName, string strValue)
        {
            
            switch (strName)
            {
                case EXTRATYPE:
                    // A text that fails to parse yields zero, because TryParse sets its out
                    // argument to zero on failure; unknown element names are ignored.
                    byte.TryParse(strValue, out m_nExtraType);
                    break;
                case GROUP_EXTRATYPE:
                    byte value;
                    byte.TryParse(strValue, out value);
                    this.m_lstExtraType.Add(value);                
                    break;
                default:
                    break;
            }
        }

        public ExtraCondition Clone()
        {
            // MemberwiseClone shares the list reference, so a new list is filled to keep edits on
            // the clone out of the source.
            ExtraCondition _clone = (ExtraCondition)this.MemberwiseClone();
            _clone.m_lstExtraType = new List<byte>();
            for (int i = 0 ; i < m_lstExtraType.Count; ++i)
            {
                _clone.m_lstExtraType.Add(m_lstExtraType[i]);
            }
            return _clone;
        }

        public ExtraCondition()
        {
            m_lstExtraType = new List<byte>();
            for (int i = 0; i < 7; ++i)
            {
                m_lstExtraType.Add(0x00);
            }
            m_nExtraType = 0;
            
        }
    }
}
