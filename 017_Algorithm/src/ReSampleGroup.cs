/*
 * Keeps one shared resample-frequency parameter set for a group of interpolation algorithms. Each
 * algorithm the group creates gets its own clone of those parameters, and changing the frequency
 * through the group pushes the new value to every resample algorithm already in the group. Load
 * and save read and write a "ReSampleParam" XML child before handing the rest to the base Group.
 * Two groups match only if the base comparison passes and their frequencies compare equal.
 */
using System.Collections.Generic;
using System.Xml;
namespace Algorithm
{
    public class ReSampleGroup:Group
    {
        /// <summary>
        /// Group-level template; algorithms receive m_ReSampleParam.Clone() rather than this
        /// reference.
        /// </summary>
        ReSampleParam m_ReSampleParam;
                public ReSampleGroup()
        {
            this.InitialGroup();

            m_ReSampleParam = new ReSampleParam();

            this.m_GroupType = EAlgorithmType.ALG_INTERPOLATION;
        }

        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            // Only the interpolation type is produced; any other type returns null, so callers
            // must check the result.
            if (type == EAlgorithmType.ALG_INTERPOLATION)
            {
                return CreateReSampleAlgorithm();
            }
         
            return null;
        }

        public ReSampleAlgorithm CreateReSampleAlgorithm()
        {
            ReSampleAlgorithm alg = new ReSampleAlgorithm();
            // Parameters are set before InitialAlgorithm and AddAlgorithm, so the algorithm
            // already carries the group's current frequency when it is registered.
            alg.m_ReSampleParam = m_ReSampleParam.Clone();
            InitialAlgorithm(alg);
            AddAlgorithm(alg);

            return alg;
        }
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew,bool bOnLine)
        {
            XmlNode ReSampleParamNode = node.SelectSingleNode("ReSampleParam");
            // A missing ReSampleParam child leaves the current values, such as those from the
            // constructor, unchanged.
            if (ReSampleParamNode != null)
            {
                m_ReSampleParam.LoadParamNode(ReSampleParamNode);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew,bOnLine);
        }


        public override void SaveGroup(XmlElement node)
        {
            // The parameter element is appended before base.SaveGroup writes the rest of the
            // group.
            XmlElement ReSampleParamNode = node.OwnerDocument.CreateElement("ReSampleParam");
            m_ReSampleParam.SaveParamNode(ReSampleParamNode);
            node.AppendChild(ReSampleParamNode);
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group cloneGroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            ReSampleGroup cloneReSampleGroup = cloneGroup as ReSampleGroup;
            // Replaces the clone's parameter object with a clone of this group's, so the two
            // groups do not share it.
            cloneReSampleGroup.m_ReSampleParam = m_ReSampleParam.Clone();
            return cloneReSampleGroup;
        }

        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            ReSampleGroup agroup = group as ReSampleGroup;
            if (agroup == null)
            {
                return false;
            }
            // Frequency is the only resample field compared.
            if (!SignalAttri.IsValueEqual(agroup.m_ReSampleParam.m_ReSampleFreq, m_ReSampleParam.m_ReSampleFreq))
            {
                return false;
            }
            return true;
        }


        public override bool IsSupportEditMath()
        {
            return true;
        }

        public float GetReSampleFreq()
        {
            return m_ReSampleParam.m_ReSampleFreq;
        }

        public void SetReSampleFreq(float reSampleFreq)
        {
            // Setting 1000 when the frequency is already 1000 returns here, so no algorithm is
            // touched.
            if (m_ReSampleParam.m_ReSampleFreq == reSampleFreq)
            {
                return;
            }
            m_ReSampleParam.m_ReSampleFreq = reSampleFreq;

            // Algorithms in m_Algorithms that are not ReSampleAlgorithm are skipped.
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                ReSampleAlgorithm softAlg = alg as ReSampleAlgorithm;
                if (alg is ReSampleAlgorithm)
                {
                    softAlg.SetReSampleFreq(reSampleFreq);
                }
            }
        }


        protected override List<int> GetAllDesSignalID()
        {
            List<int> result = new List<int>();
            // The destination signal types are exactly those listed in
            // ReSampleAlgorithm.SupportSignalType.
            result.AddRange(ReSampleAlgorithm.SupportSignalType);
            return result;
        }

        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // Passes this group's factory, so each algorithm created there gets the current
            // parameters and is added to the group.
            return CreateAutoLinkAlgoCommon(notlinkSignals, CreateReSampleAlgorithm);
        }
        
    }
}
