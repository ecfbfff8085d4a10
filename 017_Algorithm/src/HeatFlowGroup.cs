/*
 * Manages a group of heat-flow algorithms around one parameter set, m_AlgParam, which acts as the
 * template for each algorithm the group creates. That set is read from and written to a
 * HeatAlgParam XML child, re-cloned when the group is cloned, and compared in IsSameParamGroup.
 * CalRange updates it before the base range handling runs. Algorithms are created directly, by
 * type code 0x10, or through the base auto-link helper, and are deleted when they read a given
 * signal.
 */
namespace Algorithm 
{
    using System.Xml;
    using System.Collections.Generic;

    public class HeatFlowGroup : Group
    {
        public HeatFlowAlgParam m_AlgParam;

        public HeatFlowGroup()
        {
            this.m_GroupType = 0x10;
            this.m_AlgParam = new HeatFlowAlgParam();
        }

        public HeatFlowAlgorithm CreateHeatFlowAlg()
        {
            // The new algorithm receives the result of the group's parameter Clone, not the
            // group's own instance, before the base class initialises and registers it.
            HeatFlowAlgorithm alg = new HeatFlowAlgorithm();
            alg.m_AlgParam = this.m_AlgParam.Clone();
            base.InitialAlgorithm(alg);
            base.AddAlgorithm(alg);
            return alg;
        }

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Only 0x10, the same code set as m_GroupType in the constructor, yields an algorithm;
            // any other code returns null.
            if (t == 0x10)
            {
                return this.CreateHeatFlowAlg();
            }
            return null;
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            XmlNode xmlNode = node.SelectSingleNode("HeatAlgParam");
            // Without a HeatAlgParam node, the parameters keep the values they already hold.
            if (xmlNode != null)
            {
                this.m_AlgParam.LoadParam(xmlNode);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            XmlElement newChild = node.OwnerDocument.CreateElement("HeatAlgParam");
            this.m_AlgParam.SaveParam(newChild);
            node.AppendChild(newChild);
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            HeatFlowGroup group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as HeatFlowGroup;
            group.m_AlgParam = this.m_AlgParam.Clone();
            return group;
        }

        public override void CalRange(int nInstatntIndex, double StartPos, double _count, double dbPos)
        {
            // The third argument is stored as m_dbEnd.
            this.m_AlgParam.m_nInstantIndex = nInstatntIndex;
            this.m_AlgParam.m_dbStart = StartPos;
            this.m_AlgParam.m_dbEnd = _count;
            base.CalRange(nInstatntIndex, StartPos, _count, dbPos);
        }

        public void DelAlgBySignal(Signal _signal)
        {
            if (_signal == null)
            {
                return;
            }
            // Counting down means a deletion cannot move an algorithm that has not been checked
            // yet into an index already visited.
            for (int i = base.Algorithms.Count - 1; i >= 0; i--)
            {
                bool flag = false;
                foreach (Signal signal in base.Algorithms[i].SourceSignals)
                {
                    // Signals are matched by serial number, so a different Signal object with the
                    // same number also counts.
                    if (signal.GetSerialNumber() == _signal.GetSerialNumber())
                    {
                        flag = true;
                    }
                }
                if (flag)
                {
                    this.DeleteAlgorithm(base.Algorithms[i]);
                }
            }
        }

        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            HeatFlowGroup group2 = group as HeatFlowGroup;
            // A base match is not enough: a group that is not a HeatFlowGroup returns false.
            if (group2 != null)
            {
                return group2.m_AlgParam.IsSameParam(this.m_AlgParam);
            }
            return false;
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }

        protected override List<int> GetAllDesSignalID()
        {
            // Returns a new list, so callers can change it without altering the static
            // SupportSignalType.
            List<int> list = new List<int>();
            list.AddRange(HeatFlowAlgorithm.SupportSignalType);
            return list;
        }

        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // CreateHeatFlowAlg is passed as the factory, so auto-linked algorithms get cloned
            // parameters just like manually created ones.
            return base.CreateAutoLinkAlgoCommon(notlinkSignals, new AutoCreateAlg(this.CreateHeatFlowAlg));
        }
    }
}
