/*
 * Manages a group of ImpersonateAlgorithm instances that are all driven by one shared
 * ImpersonateAlgParam. The group's parameter starts from a static template when one is set, and
 * each algorithm the group creates gets its own Clone of it. The parameter is saved and loaded as
 * an "ImpersonateAlgParam" child element, and it is cloned again when the group is cloned. Setting
 * RankCount pushes the new value to the algorithms already in the group. CalRange records the
 * instant index and range in the parameter before the base class runs.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using DHCompute;

namespace Algorithm
{
    public class ImpersonateGroup : Group
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImpersonateGroup()
        {
            // Type code 15 is also the only value CreateDHAlgorithm accepts.
            m_GroupType = 15;
            m_AlgParam = new ImpersonateAlgParam();
            // When a static template has been set, the group starts from the template's Clone
            // instead of a fresh default parameter.
            if (m_StaticParam != null)
            {
                m_AlgParam = m_StaticParam.Clone();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImpersonateAlgorithm CreateImpersonateAlg()
        {
            ImpersonateAlgorithm alg = new ImpersonateAlgorithm();
            // The algorithm receives its own Clone of the group parameter before InitialAlgorithm
            // runs, and is then registered through AddAlgorithm.
            alg.m_AlgParam = m_AlgParam.Clone();
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Any type code other than 15 yields null.
            if (t == 15)
            {
                return CreateImpersonateAlg();
            }
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // If this element is missing, the current parameter (the default or the template copy)
            // stays as it is.
            XmlNode paramNode = node.SelectSingleNode("ImpersonateAlgParam");
            if (paramNode != null)
            {
                m_AlgParam.ReadAlgParam(paramNode);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveGroup(XmlElement node)
        {
            // The element name must match the one LoadGroup selects, or the parameter will not be
            // read back.
            XmlElement paramElement = node.OwnerDocument.CreateElement("ImpersonateAlgParam");
            m_AlgParam.SaveAlgParam(paramElement);
            node.AppendChild(paramElement);
            base.SaveGroup(node);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            ImpersonateGroup cloned = group as ImpersonateGroup;
            // The cast assumes base.Clone returns an ImpersonateGroup. The clone gets a Clone of
            // this group's parameter rather than whatever base.Clone left there.
            cloned.m_AlgParam = m_AlgParam.Clone();
            return cloned;
        }
        public int RankCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_AlgParam.m_nRankCount;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_AlgParam.m_nRankCount = value;
                // Algorithms that are not ImpersonateAlgorithm are skipped.
                for (int i = 0; i < m_Algorithms.Count; i++)
                {
                    ImpersonateAlgorithm alg = m_Algorithms[i] as ImpersonateAlgorithm;
                    if (alg != null)
                    {
                        alg.RankCount = value;
                    }
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DelAlgBySignal(Signal _signal)
        {
            if (_signal == null)
            {
                return;
            }
            // The loop walks backwards so that deleting entry i does not shift entries still to be
            // visited. An algorithm is deleted if any of its sources has the same serial number as
            // the given signal.
            for (int i = base.Algorithms.Count - 1; i >= 0; i--)
            {
                bool found = false;
                foreach (Signal source in base.Algorithms[i].SourceSignals)
                {
                    if (source.GetSerialNumber() == _signal.GetSerialNumber())
                    {
                        found = true;
                    }
                }
                if (found)
                {
                    DeleteAlgorithm(base.Algorithms[i]);
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalRange(int nInstatntIndex, double start, double end, double dbPos)
        {
            m_AlgParam.m_nInstantIndex = nInstatntIndex;
            m_AlgParam.m_dbStart = start;
            m_AlgParam.m_dbEnd = end;
            base.CalRange(nInstatntIndex, start, end, dbPos);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsSameParamGroup(Group group)
        {
            // Groups match only if the base checks pass, the other group is an ImpersonateGroup,
            // and the two parameters compare equal.
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            {
                ImpersonateGroup other = group as ImpersonateGroup;
                if (other == null)
                {
                    return false;
                }
                return other.m_AlgParam.IsSameParam(m_AlgParam);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsSupportEditMath()
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override List<int> GetAllDesSignalID()
        {
            List<int> a = new List<int>();
            // The destination signal IDs are exactly the signal types that ImpersonateAlgorithm
            // supports.
            a.AddRange(ImpersonateAlgorithm.SupportSignalType);
            return a;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // CreateImpersonateAlg is the factory used for each algorithm that is created
            // automatically.
            return CreateAutoLinkAlgoCommon(notlinkSignals, new AutoCreateAlg(CreateImpersonateAlg));
        }

        public ImpersonateAlgParam m_AlgParam = null;
        /// <summary>
        /// This template is read only in the constructor, so setting it affects groups created
        /// afterwards.
        /// </summary>
        public static ImpersonateAlgParam m_StaticParam;
    }
}
