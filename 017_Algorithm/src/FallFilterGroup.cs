/*
 * Groups fall-filter algorithms that share one parameter set. The group keeps a master
 * FallFilterAlgParam and gives each algorithm it creates its own clone of it. It pushes
 * frequency-count and frequency changes to every member algorithm. The parameters are written and
 * read before the base group's XML handling, copied in Clone and compared in IsSameParamGroup, and
 * both type-based creation and auto-linking build algorithms through CreateFilterAlgorithm.
 */
using System.Collections.Generic;
using System.Xml;

namespace Algorithm
{
    public class FallFilterGroup : Group
    {
        /// <summary>
        /// Master parameters; each algorithm holds its own clone, so later changes reach existing
        /// algorithms only through SetFreqCount and SetFreq.
        /// </summary>
        public FallFilterAlgParam m_AlgParam;

        public FallFilterGroup()
        {
            m_GroupType = 49;
            m_AlgParam = new FallFilterAlgParam();
        }

        public static FallFilterAlgParam m_StaticParam = new FallFilterAlgParam();

        public NotchFilter m_FilterUser = null;

        public int GetFreqCount()
        {
            return m_AlgParam.m_nFreqCount;
        }
        public void SetFreqCount(int freqCount)
        {
            int i = 0;
            FallFilterAlgorithm algoCast = null;
            // The group copy is updated first so algorithms created later, which clone it, also
            // get the new count.
            m_AlgParam.m_nFreqCount = freqCount;
            for (i = 0; i < Algorithms.Count;  i ++)
            {
                algoCast = Algorithms[i] as FallFilterAlgorithm;
                algoCast.SetFreqCount(freqCount);
            }
        }
        
        public double[] GetFreq()
        {
            return m_AlgParam.m_dbFreq;
        }
        public void SetFreq(double[] freq)
        {
            int i = 0;
            FallFilterAlgorithm algoCast = null;
            // The array is kept by reference in the group, and the same reference is handed to
            // each algorithm.
            m_AlgParam.m_dbFreq = freq;
            for (i = 0; i < Algorithms.Count; i++)
            {
                algoCast = Algorithms[i] as FallFilterAlgorithm;
                algoCast.SetFreq(freq);
            }
        }
        public float GetSampleFreq()
        {
            // With no algorithms, or a first algorithm without destination signals, 1000 is
            // returned; otherwise only the first signal of the first algorithm is consulted.
            if (Algorithms.Count == 0 || Algorithms[0].DesSignals.Count == 0)
            {
                return 1000;
            }
            else
            {
                return Algorithms[0].DesSignals[0].GetSampleFreq();
            }
        }
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm pAlgorithm = null;
            // Any other type yields null and nothing is added to the group.
            if (t == ALGORITHM_TYPE.FALLFILTER_ALGORITHM_TYPE)
            {
                pAlgorithm = CreateFilterAlgorithm();
            }
            
            return pAlgorithm;
        }
        /// <summary>
        /// 保存算法
        /// </summary>
        /// <param name="node"></param>
        public override void SaveGroup(XmlElement node)
        {
            // Parameters are written before the base content, the same order LoadGroup reads them
            // in.
            m_AlgParam.SaveGroupEx(node);
            base.SaveGroup(node);
        }
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            m_AlgParam.ReadGroupEx(node);
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            FallFilterGroup FallFilterGroup = null;
            FallFilterGroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as FallFilterGroup;
            if (FallFilterGroup != null)
            {
                // The copy is assigned a clone of this group's parameters.
                FallFilterGroup.m_AlgParam = m_AlgParam.Clone();
            }
            return FallFilterGroup;
        }
        protected FallFilterAlgorithm CreateFilterAlgorithm()
        {
            FallFilterAlgorithm pAlgorithm = null;
            pAlgorithm = new FallFilterAlgorithm();
            // Cloning keeps this algorithm's parameters apart from the group's until a setter
            // pushes new values.
            pAlgorithm.m_AlgParam = m_AlgParam.Clone();
            
            InitialAlgorithm(pAlgorithm);
            AddAlgorithm(pAlgorithm);
            return pAlgorithm;
        }
        public override bool IsSameParamGroup(Group group)
        {
            FallFilterGroup pOtherGroup = group as FallFilterGroup;
            // True only when the base comparison passes, the other group is a FallFilterGroup and
            // its parameters match.
            if (base.IsSameParamGroup(group))
            {
                if (pOtherGroup != null)
                {
                    return pOtherGroup.m_AlgParam.IsSameParam(m_AlgParam);
                }
            }
            return false;
        }
        public override bool IsSupportEditMath()
        {
            return true;
        }
        protected override List<int> GetAllDesSignalID()
        {
            List<int> SupportSignalType = new List<int>();
            SupportSignalType.AddRange(FallFilterAlgorithm.SupportSignalType);
            return SupportSignalType;
        }
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // The delegate makes the shared auto-link routine create algorithms through
            // CreateFilterAlgorithm, so each gets cloned parameters and is added to this group.
            return CreateAutoLinkAlgoCommon(notlinkSignals, delegate()
            {
                return CreateFilterAlgorithm();
            });
        }
    }
}
