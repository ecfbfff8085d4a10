/*
 * Manages a set of sweep-frequency algorithms that share one reference signal. Algorithms added
 * through AddSweepFreqAlgorithm link the reference as source 0 and a measured signal as source 1.
 * The reference is held as an object and also as a type and serial. LoadGroup and SaveGroup
 * persist only the type and serial, so the object is resolved again from the serial after a run is
 * opened or cloned. SetRefSignal is the one place that swaps the reference and moves the
 * delete-event subscription. UpdateGroup runs after algorithms are added or removed and after
 * ChangeRefSignal.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;
using FuntionLib;

namespace Algorithm
{
    public class SweepFreqGroup : Group
    {
        /// <summary>
        /// 参考通道类型
        /// </summary>
        protected const string XML_REFTYPE = "RefSignalType";
        /// <summary>
        /// 参考通道序列号
        /// </summary>
        protected const string XML_REFSERIAL = "RefSignalSerial";

        /// <summary>
        /// 扫频参数
        /// </summary>
        public SweepFreqParam m_algParam;

        /// <summary>
        /// When set, every group built afterwards starts from a clone of these parameters, so later
        /// edits to one group's m_algParam do not reach the shared instance or other groups.
        /// </summary>
        public static SweepFreqParam m_StaticParam;

        /// <summary>
        /// 参考通道对象
        /// </summary>
        private Signal m_RefSignal;
        /// <summary>
        /// 参考通道序列号
        /// </summary>
        private string m_RefSignalSerial;
        /// <summary>
        /// 参考通道类型
        /// </summary>
        private int m_RefSignalType;


        public SweepFreqGroup()
        {
            // An empty serial means no reference. The re-resolve methods skip their lookup when
            // the serial is empty.
            m_RefSignalSerial = "";

            // 31 is also the only algorithm ID that CreateDHAlgorithm turns into an algorithm.
            m_GroupType = 31;
            m_GroupName = "SweepFreqGroup";

            if (m_StaticParam != null)
            {
                m_algParam = m_StaticParam.Clone();
            }
            else
            {
                m_algParam = new SweepFreqParam();
            }
        }

        /// <summary>
        /// 设置分析块大小，并同步到所有算法
        /// </summary>
        /// <param name="analysisCount"></param>
        public void SetAnalysisCount(int analysisCount)
        {
            // The group's own parameters are updated as well, because CreateSweepFreqAlgorthm
            // clones m_algParam for every algorithm created later.
            m_algParam.m_AnalysisBlockSize = analysisCount;
            for (int i = 0; i < Algorithms.Count; i++)
            {
                SweepFreqAlgorithm algorithm = Algorithms[i] as SweepFreqAlgorithm;
                if (algorithm != null)
                {
                    algorithm.SetAnalysisCount(analysisCount);
                }
            }
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // Only the reference type and serial are copied, not the signal object. The clone gets
            // its object later from ReplaceSourceSignalAfterClone or one of the other re-resolve
            // methods.
            SweepFreqGroup result = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as SweepFreqGroup;
            result.m_algParam = this.m_algParam.Clone();
            result.m_RefSignalSerial = this.m_RefSignalSerial;
            result.m_RefSignalType = this.m_RefSignalType;
            return result;
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // Only the type and serial are restored here. RepalceSourceSignalAfterOpenRun later
            // looks the signal object up from them.
            ExtFun.GetValue(node, XML_REFTYPE, ref m_RefSignalType);
            ExtFun.GetValue(node, XML_REFSERIAL, ref m_RefSignalSerial);
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            ExtFun.AddChild(node, XML_REFTYPE, m_RefSignalType);
            ExtFun.AddChild(node, XML_REFSERIAL, m_RefSignalSerial);
            base.SaveGroup(node);
        }

        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            base.ReplaceSourceSignalAfterClone(dictionary);
            // The dictionary is keyed by serial. If the reference serial has no entry, m_RefSignal
            // is left unchanged.
            if (!string.IsNullOrEmpty(m_RefSignalSerial) && dictionary.ContainsKey(m_RefSignalSerial))
            {
                SetRefSignal(dictionary[m_RefSignalSerial]);
            }
        }

        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
            if (m_RefSignal != null)
            {
                // Re-applying the current object refreshes the stored type and serial and
                // re-subscribes the delete event. The remove-then-add in AddDelSiganlEvent keeps
                // that to a single subscription.
                SetRefSignal(m_RefSignal);
            }
        }

        public override void RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            base.RepalceSourceSignalAfterOpenRun(ifind);
            if (!string.IsNullOrEmpty(m_RefSignalSerial))
            {
                // If the lookup finds nothing, SetRefSignal(null) clears only the object and
                // leaves the type and serial as they were.
                Signal signal = ifind.FindSignal(m_RefSignalType, m_RefSignalSerial);
                SetRefSignal(signal);
            }
            // Each algorithm that has sources overwrites the reference with its source 0, so the
            // last such algorithm wins. For example, if A has sources [r1, s1] and B has none, the
            // reference ends up as r1. The lookup result stands only when no algorithm has a
            // source.
            for (int i = 0; i < Algorithms.Count; i++)
            {
                if (Algorithms[i].SourceSignals.Count == 0)
                {
                    continue;
                }
                SetRefSignal(Algorithms[i].SourceSignals[0]);
            }
        }

        public override void RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            if (!string.IsNullOrEmpty(m_RefSignalSerial))
            {
                // Same ordering as the open-run case: first a serial lookup across analyses, then
                // the loop below overrides it with the algorithms' source 0.
                Signal signal = Signal.FindSignal(m_RefSignalType, m_RefSignalSerial, iFind, sourceTimeAnalysis, desTimeAnalysis);
                SetRefSignal(signal);
            }
            for (int i = 0; i < Algorithms.Count; i++)
            {
                if (Algorithms[i].SourceSignals.Count == 0)
                {
                    continue;
                }
                SetRefSignal(Algorithms[i].SourceSignals[0]);
            }
        }

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm result = null;
            int algorithmID = t;
            // Any other ID returns null.
            if (algorithmID == 31)
            {
                result = CreateSweepFreqAlgorthm();
            }
            return result;
        }

        /// <summary>
        /// 获取参考通道对象
        /// </summary>
        /// <returns></returns>
        public Signal GetRefSourceSignal()
        {
            // The first algorithm that has sources takes precedence over m_RefSignal. The field is
            // only a fallback when no algorithm has a source, for instance in an empty group.
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                if (base.Algorithms[i].SourceSignals.Count != 0)
                {
                    return base.Algorithms[i].SourceSignals[0];
                }
            }
            return this.m_RefSignal;
        }

        /// <summary>
        /// 更换参考通道
        /// </summary>
        /// <param name="_signal"></param>
        public void ChangeRefSignal(Signal _signal)
        {
            // The group reference is updated first, then every sweep algorithm is told about the
            // new signal. Non-sweep algorithms are skipped.
            this.SetRefSignal(_signal);
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                SweepFreqAlgorithm sweepFreqAlgorithm = this.Algorithms[i] as SweepFreqAlgorithm;
                if (sweepFreqAlgorithm != null)
                {
                    sweepFreqAlgorithm.ChangeRefSourceSignal(_signal);
                }
            }
            UpdateGroup();
        }

        /// <summary>
        /// 设置参考通道
        /// </summary>
        /// <param name="refSignal"></param>
        protected void SetRefSignal(Signal refSignal)
        {
            // Unsubscribing from the old signal comes before the swap. Without it, deleting the
            // old signal would still fire the handler and clear the new reference.
            this.RemoveDelSignalEvent(this.m_RefSignal);
            this.m_RefSignal = refSignal;
            this.AddDelSiganlEvent(refSignal);
            // A null argument clears only the object. The type and serial keep their last values,
            // so SaveGroup still writes them and later lookups can find the signal again.
            if (refSignal != null)
            {
                this.m_RefSignalType = refSignal.GetSignalType();
                this.m_RefSignalSerial = refSignal.GetSerialNumber();
            }
        }

        private void AddDelSiganlEvent(Signal signal)
        {
            if (signal != null)
            {
                // Removing before adding means a second call with the same signal never leaves two
                // subscriptions behind.
                signal.EventDelSignal -= this.signal_EventDelSignal;
                signal.EventDelSignal += this.signal_EventDelSignal;
            }
        }

        private void RemoveDelSignalEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDelSignal -= this.signal_EventDelSignal;
            }
        }

        private void signal_EventDelSignal(object sender, SignalEventArgs e)
        {
            // Only the group's field is cleared. GetRefSourceSignal can still return an
            // algorithm's source 0 afterwards.
            SetRefSignal(null);
        }

        /// <summary>
        /// 查找扫频算法
        /// </summary>
        /// <param name="sourcesignal"></param>
        /// <returns></returns>
        public SweepFreqAlgorithm FindSweepFreqAlg(Signal sourcesignal)
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                SweepFreqAlgorithm sweepFreqAlgorithm = Algorithms[i] as SweepFreqAlgorithm;
                if (sweepFreqAlgorithm == null)
                {
                    continue;
                }
                // A match needs at least two sources, because source 1 is the measured signal.
                // Signals are compared by serial number rather than by reference, and the first
                // match is returned.
                if (sweepFreqAlgorithm.SourceSignals.Count <= 1)
                {
                    continue;
                }
                if (sweepFreqAlgorithm.SourceSignals[1].GetSerialNumber() == sourcesignal.GetSerialNumber())
                {
                    return sweepFreqAlgorithm;
                }
            }
            return null;
        }

        /// <summary>
        /// 删除算法
        /// </summary>
        /// <param name="Alg"></param>
        public void DelAlg(DHAlgorithm Alg)
        {
            if (Alg != null)
            {
                // UpdateGroup runs only when something was actually passed for deletion.
                DeleteAlgorithm(Alg);
                UpdateGroup();
            }
        }

        /// <summary>
        /// 增加扫频算法，创建扫频算法
        /// </summary>
        /// <param name="refSignal">参考信号</param>
        /// <param name="sourcesignal">信号</param>
        public List<Signal> AddSweepFreqAlgorithm(Signal refSignal, Signal sourcesignal)
        {
            // The group reference is set to the given signal before linking. Every call therefore
            // replaces the shared reference, even if a different reference was already in use.
            SetRefSignal(refSignal);
            SweepFreqAlgorithm sweepFreqAlgorithm = CreateSweepFreqAlgorthm();
            // The reference must come first in the array, because the lookups in this class treat
            // source 1 as the measured signal. LinkSignal's return value is the list of output
            // signals handed back to the caller.
            List<Signal> desSignals = sweepFreqAlgorithm.LinkSignal(new Signal[]
            {
                refSignal,
                sourcesignal
            });
            UpdateGroup();
            return desSignals;
        }

        private SweepFreqAlgorithm CreateSweepFreqAlgorthm()
        {
            SweepFreqAlgorithm sweepFreqAlgorithm = new SweepFreqAlgorithm();
            // Each algorithm gets its own copy of the parameters. SetAnalysisCount later pushes
            // the block size into each copy individually.
            sweepFreqAlgorithm.m_SweepFreqParam = this.m_algParam.Clone();
            // The algorithm is initialised before it is added to the group.
            base.InitialAlgorithm(sweepFreqAlgorithm);
            base.AddAlgorithm(sweepFreqAlgorithm);
            return sweepFreqAlgorithm;
        }

        public List<Signal> GetDesSignalBySource2(Signal _signal)
        {
            List<Signal> list = new List<Signal>();
            if (_signal == null)
            {
                return list;
            }
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                List<Signal> sourceSignals = base.Algorithms[i].SourceSignals;
                // Returns the output signals of the first algorithm whose source 1 has the same
                // serial as the argument. An empty list is returned for null input or when nothing
                // matches.
                if (sourceSignals.Count > 1 && sourceSignals[1].GetSerialNumber() == _signal.GetSerialNumber())
                {
                    list = base.Algorithms[i].DesSignals;
                    break;
                }
            }
            return list;
        }

        /// <summary>
        /// Same matching rule as FindSweepFreqAlg (sweep algorithms only, source 1 by serial), but
        /// it returns a flag and treats a null signal as not present.
        /// </summary>
        internal bool IsExistSourceSignalEx(Signal signal)
        {
            if (signal == null)
            {
                return false;
            }
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                SweepFreqAlgorithm sweepFreqAlgorithm = this.Algorithms[i] as SweepFreqAlgorithm;
                if (sweepFreqAlgorithm == null)
                {
                    continue;
                }
                if (sweepFreqAlgorithm.SourceSignals.Count <= 1)
                {
                    continue;
                }
                if (sweepFreqAlgorithm.SourceSignals[1].GetSerialNumber() == signal.GetSerialNumber())
                {
                    return true;
                }
            }
            return false;
        }

        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            SweepFreqGroup sweepFreqGroup = group as SweepFreqGroup;
            if (sweepFreqGroup != null)
            {
                // Parameter equality is checked only after the base comparison succeeds. A group
                // of any other type is never considered the same.
                return sweepFreqGroup.m_algParam.IsSameParam(this.m_algParam);
            }
            else
            {
                return false;
            }
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }

        protected override List<int> GetAllDesSignalID()
        {
            List<int> list = new List<int>();
            // The output signal types offered are exactly those listed in
            // CorrelationAlgorithm.SupportSignalType.
            list.AddRange(CorrelationAlgorithm.SupportSignalType);
            return list;
        }

        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            List<Signal> list = new List<Signal>();
            Signal refSourceSignal = this.GetRefSourceSignal();

            // With no reference yet, the first unlinked signal becomes the reference. The loop
            // then pairs it with every unlinked signal, including itself. For example, [a, b] with
            // no reference yields algorithms (a, a) and (a, b).
            if (refSourceSignal == null && notlinkSignals != null && notlinkSignals.Count > 0)
            {
                refSourceSignal = notlinkSignals[0];
            }
            for (int i = 0; i < notlinkSignals.Count; i++)
            {
                // Each call re-sets the same reference and returns that algorithm's outputs, which
                // are appended in order.
                List<Signal> list2 = this.AddSweepFreqAlgorithm(refSourceSignal, notlinkSignals[i]);
                list.AddRange(list2);
            }
            return list;
        }

        protected override void DelAlgorithmNotFromSourceGroup(Group sourceGroup)
        {
            base.DelAlgorithmNotFromSourceGroup(sourceGroup);
            List<Signal> allDesSignals = sourceGroup.GetAllDesSignals();
            Signal refSignal = this.GetRefSourceSignal();
            if (refSignal != null)
            {
                // The reference survives only if its serial appears among the source group's
                // output signals. Otherwise the group's stored object is cleared, but its type and
                // serial are kept.
                if (!allDesSignals.Exists(s => s.GetSerialNumber() == refSignal.GetSerialNumber()))
                {
                    this.SetRefSignal(null);
                }
            }
        }
    }
}
