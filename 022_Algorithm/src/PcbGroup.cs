// Written from its callers (MainPanel, WpfPCB): no file of the project holds this group.
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 托盘组合：one rosette's three strain sources (x1, x2, y1) and the settings MainPanel edits.
    /// </summary>
    public class PcbGroup : Group
    {
        const string XML_ELASTICITY = "Elasticity";
        const string XML_POSITION = "Position";
        const string XML_RANK = "RankCount";
        const string XML_UPFREQ = "UpFreq";
        const string XML_SOURCE = "SourceSignal";

        //弹性模量
        float m_Elasticity = 210000;
        //泊松比
        float m_Position = 0.3f;
        //滤波阶次
        int m_RankCount = 1;
        //上限频率
        float m_UpFreq = 100;
        //x1, x2, y1 源信号
        List<Signal> m_SourceSignals = new List<Signal>();

        public PcbGroup()
        {
            m_GroupName = "PCB";
            m_GroupType = GROUP_TYPE.PCB_GROUP;
        }

        public float GetElasticity() { return m_Elasticity; }
        public void SetElasticity(float elasticity) { m_Elasticity = elasticity; }
        public float GetPosition() { return m_Position; }
        public void SetPosition(float position) { m_Position = position; }
        public int GetRankCount() { return m_RankCount; }
        public void SetRankCount(int rankCount) { m_RankCount = rankCount; }
        public float GetUpFreq() { return m_UpFreq; }
        public void SetUpFreq(float freq) { m_UpFreq = freq; }

        public List<Signal> GetSourceSignals()
        {
            return m_SourceSignals;
        }

        /// <summary>
        /// Sets the x1, x2 and y1 sources; a null one keeps its place so the order stays x1, x2, y1.
        /// </summary>
        public void SetSourceSignals(Signal x1, Signal x2, Signal y1)
        {
            m_SourceSignals = new List<Signal> { x1, x2, y1 };
        }

        /// <summary>
        /// The sampling frequency of the first source chosen; 0 while none is chosen.
        /// </summary>
        public float GetSampleFreq()
        {
            foreach (Signal signal in m_SourceSignals)
            {
                if (signal != null) return signal.GetSampleFreq();
            }
            return 0;
        }

        /// <summary>
        /// The rosette keeps no algorithms of its own.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            return null;
        }

        public override void SaveGroup(XmlElement node)
        {
            base.SaveGroup(node);
            node.SetAttribute(XML_ELASTICITY, m_Elasticity.ToString());
            node.SetAttribute(XML_POSITION, m_Position.ToString());
            node.SetAttribute(XML_RANK, m_RankCount.ToString());
            node.SetAttribute(XML_UPFREQ, m_UpFreq.ToString());
            foreach (Signal signal in m_SourceSignals)
            {
                XmlElement child = node.OwnerDocument.CreateElement(XML_SOURCE);
                child.InnerText = signal == null ? "" : signal.GetSerialNumber();
                node.AppendChild(child);
            }
        }

        /// <summary>
        /// Reads the settings; the sources are found again by serial number through the online signal query.
        /// </summary>
        public override void LoadGroup(XmlNode node, string analysisDir, bool isNew, bool isOnLine)
        {
            base.LoadGroup(node, analysisDir, isNew, isOnLine);
            XmlAttribute attr;
            if ((attr = node.Attributes[XML_ELASTICITY]) != null) m_Elasticity = ExtFun.ToFloat(attr.Value);
            if ((attr = node.Attributes[XML_POSITION]) != null) m_Position = ExtFun.ToFloat(attr.Value);
            if ((attr = node.Attributes[XML_RANK]) != null) m_RankCount = ExtFun.ToInt(attr.Value);
            if ((attr = node.Attributes[XML_UPFREQ]) != null) m_UpFreq = ExtFun.ToFloat(attr.Value);
            m_SourceSignals = new List<Signal>();
            foreach (XmlNode child in node.SelectNodes(XML_SOURCE))
            {
                Signal signal = null;
                if (child.InnerText != "" && m_OnlineSignalQuery != null)
                    signal = m_OnlineSignalQuery.FindSignal(child.InnerText);
                m_SourceSignals.Add(signal);
            }
        }
    }
}
