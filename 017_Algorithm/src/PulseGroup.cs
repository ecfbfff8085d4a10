/*
 * Defines a group of type 27 that owns a PulseParam template and builds pulse algorithms from it.
 * Each new algorithm gets the template's Clone(), is initialised and is then added to the group.
 * LoadGroup, SaveGroup and Clone handle the PulseParam element or copy next to the base group
 * logic.
 */
using System;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    public class PulseGroup : Group
    {
        private PulseParam m_PulseParam;

        public PulseGroup()
        {
            m_GroupType = 27;
            m_PulseParam = new PulseParam();
        }
        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            if (type == (int)DHAlgorithmType.Pulse)
                return CreatePulseAlgorithm();
            // Any algorithm type other than Pulse returns null.
            return null;
        }

        public PulseAlgorithm CreatePulseAlgorithm()
        {
            PulseAlgorithm PulseAlg = null;
            // Each while(true) block in this class makes a single pass, because it ends with
            // break.
            while (true)
            {
                PulseAlg = new PulseAlgorithm();
                PulseAlg.m_PulseParam = m_PulseParam.Clone();
                InitialAlgorithm(PulseAlg);
                break;
            }

            // The algorithm is added only after its parameters are set and InitialAlgorithm has
            // run.
            AddAlgorithm(PulseAlg);
            return PulseAlg;
        }
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir,
            bool bNew, bool bOnLine)
        {
            while (true)
            {
                XmlNode PulseditNode = node.SelectSingleNode("PulseParam");
                // If the PulseParam element is missing, the current parameters stay as they are.
                if (PulseditNode != null) m_PulseParam.LoadParam(PulseditNode);
                base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
                break;
            }
        }

        public override void SaveGroup(XmlElement node)
        {
            while (true)
            {
                // The PulseParam child is appended before the base class writes its own content.
                XmlElement groupNode = node.OwnerDocument.CreateElement("PulseParam");
                m_PulseParam.SaveParam(groupNode);
                node.AppendChild(groupNode);
                base.SaveGroup(node);
                break;
            }
        }

        public override Group Clone(Analysis cloneParentAnalysis,
            PassParam passparam, String strDirectory, bool bNew)
        {
            Group group = null;
            PulseGroup pGroup = null;
            while (true)
            {
                group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
                pGroup = group as PulseGroup;
                // Gives the cloned group its own Clone() of this group's parameters.
                pGroup.m_PulseParam = this.m_PulseParam.Clone();
                break;
            }
            return pGroup;
        }

        public override bool IsSameParamGroup(Group group)
        {
            while (true)
            {
                if (base.IsSameParamGroup(group) == false)
                {
                    return false;
                }
                // Apart from the base comparison, only the runtime type is checked; the contents
                // of m_PulseParam are not compared.
                PulseGroup pGroup = group as PulseGroup;
                if (pGroup == null)
                {
                    return false;
                }
                break;
            }
            return true;
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }
    }
}
