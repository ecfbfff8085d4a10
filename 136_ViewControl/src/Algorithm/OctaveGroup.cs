/*
 * Holds one shared OctaveAlgParam and an analysis block size for a group of octave algorithms.
 * Most setters write the new value into that parameter object, then forward it to each entry of
 * m_Algorithms that casts to OctaveAlgorithm. Setters that change the band layout (octave type,
 * weight type, start and end index) first call CalStartPosAndFreqNum, so the derived band fields
 * are current before anything is forwarded. Algorithms made by CreateOctavealg receive
 * m_AlgParam.Clone() and the current block size, so later changes reach them only through these
 * setters.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows;
using System.Xml.Schema;
using ViewControl;
using AnalysisInterface;

namespace Algorithm
{
    /// <summary>
    /// Group specialised for octave analysis; m_AlgParam is the source of truth that
    /// IsSameParamGroup compares and that new member algorithms are seeded from.
    /// </summary>
    public class OctaveGroup : Group
    {
        /// <summary>
        /// Type code that CreateDHAlgorithm accepts; any other code yields null.
        /// </summary>
        public const int OCTAVE_ALGORITHM = 5;
        /// <summary>
        /// Optional template: when it is non-null at construction, a new group takes
        /// m_StaticParam.Clone() instead of a default OctaveAlgParam.
        /// </summary>
        public static OctaveAlgParam m_StaticParam = null;


        private const String XML_ANALYSISBLOCKSIZE = "AnalysisBlockSize";
        /// <summary>
        /// Group-level parameters; setters update this object before forwarding, and
        /// CalStartPosAndFreqNum rewrites its derived fields.
        /// </summary>
        public OctaveAlgParam m_AlgParam = new OctaveAlgParam();
        /// <summary>
        /// Defaults to 1024; handed to each algorithm created by CreateOctavealg and to groups
        /// produced by Clone.
        /// </summary>
        private int m_AnalysisBlcokSize = 1024;

        /// <summary>
        /// The field initializer runs first, so without a template the group keeps a fresh
        /// OctaveAlgParam.
        /// </summary>
        public OctaveGroup()
        {
            if (null != m_StaticParam)
            {
                m_AlgParam = m_StaticParam.Clone();
            }
        }

        public int GetAnalysisBlockSize()
        {
            return m_AnalysisBlcokSize;
        }
        /// <summary>
        /// Stores the size for algorithms created later, then pushes it to the ones already in the
        /// group.
        /// </summary>
        public void SetAnalysisBlockSize(int analysisBlockSize)
        {
            m_AnalysisBlcokSize = analysisBlockSize;
            foreach (OctaveAlgorithm alg in m_Algorithms)
            {
                alg.SetAnalysisBlockSize(analysisBlockSize);
            }
        }

        public void SetExvalue(float expValue)
        {
            m_AlgParam.m_ExpValue = expValue;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                OctaveAlgorithm alg = m_Algorithms[i] as OctaveAlgorithm;
                if (alg != null)
                {
                    alg.SetExpValue(expValue);
                }
            }
        }

        public bool IsAverageFFT()
        {
            return m_AlgParam.m_IsAverage;
        }

        public void SetAverage(bool bAverage)
        {
            m_AlgParam.m_IsAverage = bAverage;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                OctaveAlgorithm alg = m_Algorithms[i] as OctaveAlgorithm;
                if (alg != null)
                {
                    alg.SetAverage(bAverage);
                }
            }
        }

        public OCTAVE_TYPE GetOctaveType()
        {
            return m_AlgParam.m_OctaveType;
        }

        /// <summary>
        /// The octave type changes the band table, so the derived start position, band count and
        /// frequencies are recalculated before the type is forwarded.
        /// </summary>
        public void SetOctaveType(OCTAVE_TYPE octaveType)
        {
            m_AlgParam.m_OctaveType = octaveType;
            CalStartPosAndFreqNum(false);
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                OctaveAlgorithm alg = m_Algorithms[i] as OctaveAlgorithm;
                if (alg != null)
                {
                    alg.SetOctaveType(octaveType);
                }
            }
        }

        public WEIGHT_TYPE GetWeightType()
        {
            return m_AlgParam.m_WeightType;
        }

        /// <summary>
        /// The recalculation may adjust the weight type by reference, but the argument is what gets
        /// forwarded to the algorithms.
        /// </summary>
        public void SetWeightType(WEIGHT_TYPE weightType)
        {
            m_AlgParam.m_WeightType = weightType;
            CalStartPosAndFreqNum(false);
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                OctaveAlgorithm alg = m_Algorithms[i] as OctaveAlgorithm;
                if (alg != null)
                {
                    alg.SetWeightType(weightType);
                }
            }
            // For the two CAWT audibility weights the range is forced to start index 17, end index
            // 36 and spectrum type 1; each of these calls recalculates and forwards again, after
            // the weight type itself has already been forwarded.
            if (weightType == WEIGHT_TYPE.WEIGHT_CAWTAudibilityLL || weightType == WEIGHT_TYPE.WEIGHT_CAWTAudibilityCM)
            {
                SetStartFreqIndex(17);
                SetEndFreqIndex(36);
                SetSpectrumType(1);
            }
        }

        public WIN_TYPE GetWinType()
        {
            return m_AlgParam.m_WindowParam.m_nWinType;
        }

        public void SetWinType(WIN_TYPE wintype)
        {
            m_AlgParam.m_WindowParam.m_nWinType = wintype;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                OctaveAlgorithm alg = m_Algorithms[i] as OctaveAlgorithm;
                if (alg != null)
                {
                    alg.SetWinType(wintype);
                }
            }
        }

        /// <summary>
        /// Derived value, filled by the last CalStartPosAndFreqNum call, not set directly.
        /// </summary>
        public float GetStartFreq()
        {
            return m_AlgParam.m_StartFreq;
        }

        /// <summary>
        /// Passes true so the recalculation treats the low index as the one being changed; because
        /// the indices are passed by reference they may be adjusted, so the stored
        /// m_OctaveLowIndex, not the argument, is forwarded.
        /// </summary>
        public void SetStartFreqIndex(int index)
        {
            m_AlgParam.m_OctaveLowIndex = index;
            CalStartPosAndFreqNum(true);
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                OctaveAlgorithm alg = m_Algorithms[i] as OctaveAlgorithm;
                if (alg != null)
                {
                    alg.SetStartFreqIndex(m_AlgParam.m_OctaveLowIndex);
                }
            }
        }

        public float GetEndFreq()
        {
            return m_AlgParam.m_EndFreq;
        }

        /// <summary>
        /// Passes false, like the type setters, and forwards m_OctaveHighIndex as it stands after
        /// the recalculation, which may differ from the index passed in.
        /// </summary>
        public void SetEndFreqIndex(int index)
        {
            m_AlgParam.m_OctaveHighIndex = index;
            CalStartPosAndFreqNum(false);
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                OctaveAlgorithm alg = m_Algorithms[i] as OctaveAlgorithm;
                if (alg != null)
                {
                    alg.SetEndFreqIndex(m_AlgParam.m_OctaveHighIndex);
                }
            } 
        }

        public AVERAGE_TYPE GetAverageType()
        {
            return m_AlgParam.m_AverageType;
        }

        public void SetAverageType(AVERAGE_TYPE type)
        {
            m_AlgParam.m_AverageType = type;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                OctaveAlgorithm alg = m_Algorithms[i] as OctaveAlgorithm;
                if (alg != null)
                {
                    alg.SetAverageType(type);
                }
            }
        }

        public int GetAverageCount()
        {
            return m_AlgParam.m_AverageCount;
        }

        public void SetAverageCount(int averageCount)
        {
            m_AlgParam.m_AverageCount = averageCount;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                OctaveAlgorithm alg = m_Algorithms[i] as OctaveAlgorithm;
                if (alg != null)
                {
                    alg.SetAverageCount(averageCount);
                }
            }
        }

        public int GetOverlap()
        {
            return m_AlgParam.m_Overlap;
        }

        /// <summary>
        /// Forwards the stored value, which equals nOverlap since nothing alters it in between.
        /// </summary>
        public void SetOverlap(int nOverlap)
        {
            m_AlgParam.m_Overlap = nOverlap;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                OctaveAlgorithm alg = m_Algorithms[i] as OctaveAlgorithm;
                if (alg != null)
                {
                    alg.SetOverlap(m_AlgParam.m_Overlap);
                }
            }
        }
        public int GetSpectrumType()
        {
            return m_AlgParam.m_nSpectrumType;
        }

        /// <summary>
        /// Also called from SetWeightType to force spectrum type 1 for the CAWT audibility weights.
        /// </summary>
        public void SetSpectrumType(int nSpectrumType)
        {
            m_AlgParam.m_nSpectrumType = nSpectrumType;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                OctaveAlgorithm alg = m_Algorithms[i] as OctaveAlgorithm;
                if (alg != null)
                {
                    alg.SetSpectrumType(nSpectrumType);
                }
            }
        }

        public String GetDBRefMeterage()
        {
            return m_AlgParam.m_strDBRefMeterage;
        }

        public void SetDBRefMeterage(string isuse)
        {
            m_AlgParam.m_strDBRefMeterage = isuse;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                OctaveAlgorithm alg = m_Algorithms[i] as OctaveAlgorithm;
                if (alg != null)
                {
                    alg.SetDBRefMeterage(isuse);
                }
            }
        }

        public Double GetDBValue()
        {
            return m_AlgParam.m_dDB;
        }

        public void SetDBValue(Double value)
        {
            m_AlgParam.m_dDB = value;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                OctaveAlgorithm alg = m_Algorithms[i] as OctaveAlgorithm;
                if (alg != null)
                {
                    alg.SetDBValue(value);
                }
            }
        }

        public bool GetFreqValueNotAddWeight()
        {
            return m_AlgParam.m_bFreqValueNotAddWeight;
        }

        public void SetFreqValueNotAddWeight(bool isuse)
        {
            m_AlgParam.m_bFreqValueNotAddWeight = isuse;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                OctaveAlgorithm alg = m_Algorithms[i] as OctaveAlgorithm;
                if (alg != null)
                {
                    alg.SetFreqValueNotAddWeight(isuse);
                }
            }
        }

        /// <summary>
        /// The new algorithm gets its own m_AlgParam.Clone() and the current block size before
        /// InitialAlgorithm and AddAlgorithm run, then it is returned to the caller.
        /// </summary>
        public OctaveAlgorithm CreateOctavealg()
        {
            OctaveAlgorithm alg = new OctaveAlgorithm();
            alg.m_AlgParam = m_AlgParam.Clone();
            alg.m_AnalysisBlcokSize = m_AnalysisBlcokSize;
            this.InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }

        /// <summary>
        /// Factory hook for the base class; only OCTAVE_ALGORITHM (5) creates an algorithm.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            if (OCTAVE_ALGORITHM == t)
            {
                return CreateOctavealg();
            }
            return null;
        }

        /// <summary>
        /// The base class builds the new group; the octave parameters are then replaced with a
        /// clone of this group's, and the block size is carried over.
        /// </summary>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            OctaveGroup og = group as OctaveGroup;
            og.m_AlgParam = m_AlgParam.Clone();
            og.m_AnalysisBlcokSize = m_AnalysisBlcokSize;
            return og;
        }

        /// <summary>
        /// Derived band fields are refreshed before base initialization runs.
        /// </summary>
        public override bool InitialGroup()
        {
            CalStartPosAndFreqNum(false);
            return base.InitialGroup();
        }

        /// <summary>
        /// Hands the octave type, weight type and both indices (by reference, so the helper may
        /// adjust them) to Octave.GetOctaveFreqNumAndStartPos, which writes start position, center
        /// frequency count, start frequency and end frequency into m_AlgParam; bChangeLow is passed
        /// through unchanged.
        /// </summary>
        void CalStartPosAndFreqNum(bool bChangeLow)
        {
            Octave.GetOctaveFreqNumAndStartPos((int)m_AlgParam.m_OctaveType, ref m_AlgParam.m_WeightType,
                 ref m_AlgParam.m_OctaveHighIndex, ref m_AlgParam.m_OctaveLowIndex,
                 out m_AlgParam.m_StartPos, out m_AlgParam.m_CenterFreqNum,
                 out m_AlgParam.m_StartFreq, out m_AlgParam.m_EndFreq,
                 bChangeLow);
        }

        /// <summary>
        /// Groups match only if the base check passes, the other group is an OctaveGroup and the
        /// two parameter objects report IsSameParam.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            OctaveGroup grp = group as OctaveGroup;
            if (grp == null)
            {
                return false;
            }
            return m_AlgParam.IsSameParam(grp.m_AlgParam);
        }

        /// <summary>
        /// Math editing is always allowed for octave groups.
        /// </summary>
        public override bool IsSupportEditMath()
        {
            return true;
        }

        /// <summary>
        /// Builds a new list each call so callers can modify it without affecting
        /// OctaveAlgorithm.SupportSignalType.
        /// </summary>
        protected override List<int> GetAllDesSignalID()
        {
            List<int> desIDs = new List<int>();
            desIDs.AddRange(OctaveAlgorithm.SupportSignalType);
            return desIDs;
        }

        /// <summary>
        /// Uses the shared linking routine with CreateOctavealg as the factory, so each algorithm
        /// made while linking is seeded and added like a manual one.
        /// </summary>
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            return base.CreateAutoLinkAlgoCommon(notlinkSignals, CreateOctavealg);
        }

    }
}
