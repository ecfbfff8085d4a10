/*
 * Tracks two ranges, each a min and max pair, that only widen as new pairs arrive, and saves them
 * to or loads them from a child of an XML layout node. The first pair after construction or Reset
 * is taken as it is; later pairs can only lower the minimum or raise the maximum.
 */
using ObdeVio;


namespace Algorithm
{
    public class AutoScaleHelper
    {
        private const string Xml_AutoScaleHelper = "AutoScaleHelper";
        private const string Xml_IsSetMageValue = "IsSetMageValue";
        private const string Xml_MinMage = "MinMage";
        private const string Xml_MaxMage = "MaxMage";
        private const string Xml_IsSetAveValue = "IsSetAveValue";
        private const string Xml_MinAve = "MinAve";
        private const string Xml_MaxAve = "MaxAve";
        public float m_MinMage;
        public float m_MaxMage;
        public float m_MinAve;
        public float m_MaxAve;
        /// <summary>
        /// Separate flags tell "never set" apart from a real range of zero, since Reset leaves
        /// every bound at 0.
        /// </summary>
        public bool m_IsSetMagValue;
        public bool m_IsSetAveValue;
        public AutoScaleHelper()
        {
            Reset();
        }

        public void Reset()
        {
            m_MinMage = 0;
            m_MaxMage = 0;
            m_MinAve = 0;
            m_MaxAve = 0;
            m_IsSetMagValue = false;
            m_IsSetAveValue = false;
        }
        /// <summary>
        /// The first call seeds both bounds and later calls only widen them: (2, 5) then (3, 8)
        /// gives min 2 and max 8. Nothing checks that min is at most max.
        /// </summary>
        public void SetMageValue(float minMage, float maxMage)
        {
            if (m_IsSetMagValue == false)
            {
                m_IsSetMagValue = true;
                m_MinMage = minMage;
                m_MaxMage = maxMage;
            }
            else
            {
                if (minMage < m_MinMage)
                {
                    m_MinMage = minMage;
                }
                if (maxMage > m_MaxMage)
                {
                    m_MaxMage = maxMage;
                }
            }

        }
        /// <summary>
        /// Same rule as SetMageValue, with its own flag, so the Ave range widens on its own.
        /// </summary>
        public void SetAveValue(float minAve, float maxAve)
        {
            if (m_IsSetAveValue == false)
            {
                m_IsSetAveValue = true;
                m_MinAve = minAve;
                m_MaxAve = maxAve;
            }
            else
            {
                if (minAve < m_MinAve)
                {
                    m_MinAve = minAve;
                }
                if (maxAve > m_MaxAve)
                {
                    m_MaxAve = maxAve;
                }
            }

        }
        /// <summary>
        /// Builds a new element in the same document and appends it under element, so each call
        /// adds another child.
        /// </summary>
        public void SaveLayOut(System.Xml.XmlElement element)
        {
            System.Xml.XmlElement root =
                 element.OwnerDocument.CreateElement(AutoScaleHelper.Xml_AutoScaleHelper);

            root.AddChild(Xml_IsSetMageValue, m_IsSetMagValue);
            root.AddChild(Xml_MinMage, m_MinMage);
            root.AddChild(Xml_MaxMage, m_MaxMage);
            root.AddChild(Xml_IsSetAveValue, m_IsSetAveValue);
            root.AddChild(Xml_MinAve, m_MinAve);
            root.AddChild(Xml_MaxAve, m_MaxAve);
            element.AppendChild(root);
        }
        /// <summary>
        /// If no matching child exists, every field keeps its current value.
        /// </summary>
        public void LoadLayOut(System.Xml.XmlNode node)
        {
            System.Xml.XmlNode root = node.SelectSingleNode(AutoScaleHelper.Xml_AutoScaleHelper);
            if (root == null)
            {
                return;
            }
            // The flags are read with the bounds, so a range saved as unset stays unset and the
            // next Set call seeds it again.
            root.GetValue(Xml_IsSetMageValue, ref m_IsSetMagValue);
            root.GetValue(Xml_MinMage, ref m_MinMage);
            root.GetValue(Xml_MaxMage, ref m_MaxMage);
            root.GetValue(Xml_IsSetAveValue, ref m_IsSetAveValue);
            root.GetValue(Xml_MinAve, ref m_MinAve);
            root.GetValue(Xml_MaxAve, ref m_MaxAve);
        }
        /// <summary>
        /// Every field is a float or bool, so the copy shares no state with the source.
        /// </summary>
        public AutoScaleHelper Clone()
        {
            return (AutoScaleHelper)MemberwiseClone();
        }
    }
}
