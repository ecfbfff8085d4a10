/*
 * Adds to the base group one StatDemoAlgParam that acts as a template for the group. Each
 * StatAlgorithm the group creates gets its own copy of that template. A block-size change is
 * pushed to the existing StatAlgorithms, but a max or min change only updates the template. The
 * template is saved and loaded as a StatAlgParam child element next to the base group data, and it
 * is included when cloning the group and when comparing groups.
 */
using System.Xml;

namespace Algorithm
{
    public class StatDemoGroup : Group
    {
        private StatDemoAlgParam m_StatParam = new StatDemoAlgParam();

        public StatDemoGroup()
        {
            // saved with the group and handed back to DHAnalysis.CreateGroup when it is loaded
            m_GroupType = DemoMathDefine.STAT_GROUP;
        }

        public StatAlgorithm CreateStatAlgorithm()
        {
            StatAlgorithm statAlg = new StatAlgorithm();
            // The algorithm gets a copy, so later changes to the group's template do not reach it
            // unless a setter passes them on explicitly.
            statAlg.m_StatParam = m_StatParam.Clone();

            InitialAlgorithm(statAlg);
            AddAlgorithm(statAlg);
            return statAlg;
        }

        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            DHAlgorithm dhAlg = null;
            // Only type 1 produces an algorithm; any other type returns null.
            if (1 == type)
            {
                dhAlg = CreateStatAlgorithm();
            }
            return dhAlg;
        }

        public override void LoadGroup(XmlNode node, string strAnalysisDir, bool isNew, bool isOnLine)
        {
            XmlNode nodeTemp;
            // If the StatAlgParam element is absent, the template keeps its constructor defaults:
            // 1024, true, true.
            nodeTemp = node.SelectSingleNode(StatDemoAlgParam.XML_STATALGPARAM);
            if (nodeTemp != null)
            {
                this.m_StatParam.LoadAlgParam(nodeTemp);
            }

            base.LoadGroup(node, strAnalysisDir, isNew, isOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            // This element is appended before base.SaveGroup runs, so it comes before whatever the
            // base class writes into node.
            XmlElement xmlEleAlgParam = node.OwnerDocument.CreateElement(StatDemoAlgParam.XML_STATALGPARAM);
            node.AppendChild(xmlEleAlgParam);
            m_StatParam.SaveAlgParam(xmlEleAlgParam);
            
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passParam, string directory, bool isNew)
        {
            StatDemoGroup cloneGroup = base.Clone(cloneParentAnalysis, passParam, directory, isNew) as StatDemoGroup;
            // Gives the clone its own template, so editing one group's settings does not change
            // the other's.
            cloneGroup.m_StatParam = m_StatParam.Clone();

            return cloneGroup;
        }

        public int GetAnalysisBlockSize()
        {
            return m_StatParam.m_BlockSize;
        }

        public void SetAnalysisBlockSize(int blockSize)
        {
            m_StatParam.m_BlockSize = blockSize;

            // Entries in Algorithms that are not StatAlgorithm are skipped.
            for (int i = 0; i < base.Algorithms.Count; ++i)
            {
                StatAlgorithm statAlg = base.Algorithms[i] as StatAlgorithm;
                if (statAlg != null)
                {
                    statAlg.SetAnalysisBlockSize(blockSize);
                }
            }
        }

        public bool IsCalMax()
        {
            return m_StatParam.m_StatMax;
        }

        public bool IsCalMin()
        {
            return m_StatParam.m_StatMin;
        }

        public void SetCalMax(bool isMax)
        {
            // Only the template changes. Algorithms already created keep their copied flag; only
            // algorithms created later pick up the new value.
            m_StatParam.m_StatMax = isMax;
        }

        public void SetCalMin(bool isMin)
        {
            m_StatParam.m_StatMin = isMin;
        }

        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group)) return false;

            StatDemoGroup grp = group as StatDemoGroup;
            // A group of a different type never counts as having the same parameters.
            if (grp == null) return false;

            return this.m_StatParam.IsSameParam(grp.m_StatParam);
        }
    }
}
