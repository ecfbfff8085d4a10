/*
 * Builds and serves spectrum analysis groups as a subclass of Analysis. CreateGroup builds a group
 * only for type 1; the new group is passed through the base class's InitGroup and AddGroup.
 * FindSourceDesSignal reads the first group's trigger-time algorithm to pair each trigger source
 * signal with its trigger-time signal.
 */
using ObdeVio;
namespace ZalneBex
{
    using System.Collections.Generic;
    using Algorithm;

    public class AnalysisSpectrum : Analysis
    {
        public AnalysisSpectrum()
        {
            m_AnalysisMethodType = "85D1EA8B-AEF5-4FF3-9EAF-F9436E94C21F";
        }

        /// <summary>
        /// 添加其它分析功能组
        /// </summary>
        /// <returns></returns>
        public override Group CreateGroup(int grouptype)
        {
            Group group = null;
            // Only grouptype 1 produces a group; any other value returns null, so callers must
            // handle a null result.
            switch (grouptype)
            {
                case 1:
                    group = CreateSpectrumGroup();
                    break;
                default:
                    break;
            }
            return group;
        }

        /// <summary>
        /// 创建功率谱分析组
        /// </summary>
        /// <returns>返回传递函数分析组</returns>
        private SpectrumGroup CreateSpectrumGroup()
        {

            SpectrumGroup group = new SpectrumGroup();
            // The group goes through the base InitGroup first and is then registered with AddGroup
            // before being returned.
            InitGroup(group);
            AddGroup(group);
            return group;
        }

        public override string GetFileName()
        {
            return "AnalysisFRF";
        }

        public override void FindSourceDesSignal(ref List<Signal> sourceSignal, ref List<Signal> desSignal, bool isRef)
        {
            // Both ref lists are replaced with fresh SigList objects, so with no groups the caller
            // gets two empty lists rather than its own.
            sourceSignal = new SigList();
            desSignal = new SigList();
            if (Groups.Count > 0)
            {
                // Only the first group is consulted, even if more exist.
                SpectrumGroup group = Groups[0] as SpectrumGroup;
                TrigTimeAlgorithm triTimeAlgorithm = group.GetTrigTimeAlgorithm();
                sourceSignal = triTimeAlgorithm.GetTrigSourceSignal(isRef);
                // Destination signals are added in source order, so desSignal[i] is the
                // trigger-time signal of sourceSignal[i].
                foreach (var sig in sourceSignal)
                {
                    desSignal.Add(triTimeAlgorithm.GetTrigTimeSignal(sig));
                }
            }
        }
    }
}
