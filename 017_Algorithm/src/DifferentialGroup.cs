/*
 * Manages a group of differential algorithms: it keeps one parameter set, reads and writes it in
 * the group's XML node next to the base group data, and builds algorithms that each get their own
 * copy of that set. Each setter pushes a new value to every algorithm in m_Algorithms and also
 * stores it in the group's own parameters, so algorithms created later start with it. A new group
 * copies m_StaticParam when that is set.
 */
using System.Collections.Generic;
using DHCompute;
using System.Xml;

namespace Algorithm
{
    public class DifferentialGroup : Group
    {   
        public DifferentialAlgParam m_DifferentialAlgParam;

        /// <summary>
        /// When non-null, each new group starts from a clone of this set instead of default
        /// parameters.
        /// </summary>
        public static DifferentialAlgParam m_StaticParam = null;

        public DifferentialGroup()
        {
            m_GroupName = "Differential";
            m_DifferentialAlgParam = new DifferentialAlgParam();

            // Same value that CreateDHAlgorithm accepts for building a differential algorithm.
            m_GroupType = 2;

            if (m_StaticParam != null)
            {
                m_DifferentialAlgParam = m_StaticParam.Clone();
            }
        }
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            DifferentialGroup clonegroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as DifferentialGroup;
            // Replaces the parameter reference with a Clone() result, so the two groups do not
            // hold the same parameter object.
            clonegroup.m_DifferentialAlgParam = this.m_DifferentialAlgParam.Clone();

            return clonegroup; 
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // Parameters are read from the same node that the base class then loads its own data
            // from.
            m_DifferentialAlgParam.ReadAlgParamEx(node);

            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            m_DifferentialAlgParam.SaveAlgParamEx(node);

            base.SaveGroup(node);
        }

        public override DHAlgorithm CreateDHAlgorithm(int nType)
        {
            DHAlgorithm Alg = null;
            // Any other type gives null.
            if (nType == 2)
            {
                Alg = CreateDifferentialAlgorthm();
            }

            return Alg;
        }

        private DHAlgorithm CreateDifferentialAlgorthm()
        {
            DifferentialAlgorithm Alg = new DifferentialAlgorithm();

            // Each algorithm gets its own copy, so later group changes reach it only through the
            // setters below.
            Alg.m_DifferentialAlgParam = this.m_DifferentialAlgParam.Clone();

            InitialAlgorithm(Alg);

            AddAlgorithm(Alg);

            return Alg;
        }
        public void SetDifferentialType(int DifferentialType)
        {
            this.m_DifferentialAlgParam.m_nDifferentialType = DifferentialType;

            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                DifferentialAlgorithm differentialAlgo1 = m_Algorithms[i] as DifferentialAlgorithm;
                differentialAlgo1.SetDifferentialType(DifferentialType);
            }
        }

        public void SetIsFilter(bool m_bFilter)
        {
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                DifferentialAlgorithm differentialAlgo1 = m_Algorithms[i] as DifferentialAlgorithm;
                differentialAlgo1.SetIsFilter(m_bFilter);
            }
            this.m_DifferentialAlgParam.m_bFilter = m_bFilter;

            // With filtering off, the upper frequency is left as it was.
            if (!m_bFilter)
            {
                return;
            }

            // Finds the lowest sample rate among all destination signals, counting only rates
            // below 50. For example, signals at 20 and 40 give 20, so the upper frequency becomes
            // 10, half the lowest rate. If every rate is 50 or more, nothing changes.
            float maxFreq = 50;
            bool bFound = false;

            foreach (DHAlgorithm Alg in this.m_Algorithms)
            {
                for (int i = 0; i < Alg.DesSignals.Count; i++)
                {
                    if (Alg.DesSignals[i].GetSampleFreq() < maxFreq)
                    {
                        maxFreq = Alg.DesSignals[i].GetSampleFreq();
                        bFound = true;
                    }
                }
            }
            
            if(bFound)
            {
                SetUpFreq(maxFreq/2);
            }
        }
        public void SetRankCount(int nRankCount)
        {
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                DifferentialAlgorithm differentialAlgo1 = m_Algorithms[i] as DifferentialAlgorithm;
                differentialAlgo1.SetRankCount(nRankCount);
            }
            // Stored after the loop so algorithms created later through CreateDifferentialAlgorthm
            // inherit the value.
            this.m_DifferentialAlgParam.m_nRankCount = nRankCount;
        }
        public void SetCoief(float fltCoief)
        {
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                DifferentialAlgorithm differentialAlgo1 = m_Algorithms[i] as DifferentialAlgorithm;

                differentialAlgo1.SetCoief(fltCoief);
            }
            this.m_DifferentialAlgParam.m_fltCoief = fltCoief;
        }

        public void SetUpFreq(float fltFreq)
        {
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                DifferentialAlgorithm differentialAlgo1 = m_Algorithms[i] as DifferentialAlgorithm;
                differentialAlgo1.SetUpFreq(fltFreq); 
            }
            this.m_DifferentialAlgParam.m_fltUpFreq = fltFreq;
        }

        /// <summary>
        /// Groups match only if the base check passes, the other group is a DifferentialGroup and
        /// IsSameParam holds for both parameter sets.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            DifferentialGroup DifferentialGroup1 = group as DifferentialGroup;
            if (DifferentialGroup1 == null)
            {
                return false;
            }
            return DifferentialGroup1.m_DifferentialAlgParam.IsSameParam(this.m_DifferentialAlgParam);
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }

        protected override List<int> GetAllDesSignalID()
        {
            // Copies the supported types into a new list so callers can change it without touching
            // SupportSignalType.
            List<int> type = new List<int>();
            type.AddRange(DifferentialAlgorithm.SupportSignalType);
            return type;
        }

        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // Auto-linked algorithms use the same factory as CreateDHAlgorithm(2), so they get
            // cloned parameters and the same initialisation.
            return CreateAutoLinkAlgoCommon(notlinkSignals, new AutoCreateAlg(CreateDifferentialAlgorthm));
        }

    }
}
