/*
 * Manages a group of pulse shaft power algorithms that all share one reference pulse signal. The
 * group keeps that reference as a live Signal plus its serial number, and the serial is what gets
 * saved to XML, carried through clones and looked up again after a run is opened. Every route that
 * changes the reference goes through SetRefSignal. SetRefSignal moves the deletion handler to the
 * new signal and refreshes the serial. New algorithms are each linked to one source signal and the
 * reference signal. Algorithms left with no source signals are dropped after pulse deletions or
 * reference changes.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Algorithm
{
    public class PulseShaftPowerGroup:Group
    {

        protected const string XML_REFSERIAL="RefSignalSerial";

        /// <summary>
        /// Live reference signal; set to null by signal_EventDelSignal when the signal raises its
        /// deletion event.
        /// </summary>
        Signal m_RefPulseSignal;
        /// <summary>
        /// Serial of the reference, kept for persistence and lookup. It starts empty, and an empty
        /// value means there is no reference to resolve.
        /// </summary>
        String m_RefPulseSignalSerial;

        public PulseShaftPowerGroup():base()
        {

            m_GroupName = "PulseShaftPower";

            m_GroupType = 41;

            m_RefPulseSignalSerial = "";
        }

        public override Algorithm.DHAlgorithm CreateDHAlgorithm(int type)
        {
            // 41 is the only algorithm type this group builds, the same value as m_GroupType; any
            // other type yields null.
            if (type == 41)
            {
                return CreateShaftPowerAlgorithm();
            }

            return null;
        }

        public PulseShaftPowerAlgorithm CreateShaftPowerAlgorithm()
        {
            // The algorithm is initialised and added to this group before it is returned, so
            // callers get an algorithm the group already owns.
            PulseShaftPowerAlgorithm algo = new PulseShaftPowerAlgorithm();

            InitialAlgorithm(algo);

            this.AddAlgorithm(algo);

            return algo;
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            ObdeVio.ExtFun.GetValue(node, XML_REFSERIAL, ref m_RefPulseSignalSerial);

            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
        public override void SaveGroup(XmlElement node)
        {
            // The serial is written as a child element so that LoadGroup can read it back under
            // the same XML_REFSERIAL name.
            ObdeVio.ExtFun.AddChild(node, XML_REFSERIAL, m_RefPulseSignalSerial);

            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);

            PulseShaftPowerGroup psgroup = group as PulseShaftPowerGroup; 

            // The cloned group only gets the serial here; its live signal is bound later by one of
            // the ReplaceSourceSignal methods.
            psgroup.m_RefPulseSignalSerial = this.m_RefPulseSignalSerial;

            return psgroup;
        }

        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            base.ReplaceSourceSignalAfterClone(dictionary);

            // Rebinds only when the serial is non-empty and the clone map has an entry for it;
            // otherwise the old reference is left as it is.
            if (string.IsNullOrEmpty(m_RefPulseSignalSerial) == false && dictionary.ContainsKey(m_RefPulseSignalSerial))
            {
                SetRefSignal(dictionary[m_RefPulseSignalSerial]);
            }
        }

        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);

            // Passing the current signal back in re-registers the deletion handler and refreshes
            // the serial; if it is null, only the old handler is removed.
            SetRefSignal(m_RefPulseSignal);
        }

        public override void RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            base.RepalceSourceSignalAfterOpenRun(ifind);

            if (!string.IsNullOrEmpty(m_RefPulseSignalSerial))
            {
                Signal sRefSignal = null;
                // First resolves the stored serial through the lookup. If no match is found, the
                // reference becomes null and the serial keeps its old value.
                sRefSignal = ifind.FindSignal(54, m_RefPulseSignalSerial);
                SetRefSignal(sRefSignal);
            }

            // The first algorithm that has a reference signal overrides the lookup result. For
            // example, if algorithms 0 and 1 hold null and R, the group reference becomes R and
            // the method returns.
            if (Algorithms.Count > 0)
            {
                Signal refSignal = null;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    PulseShaftPowerAlgorithm algo = Algorithms[i] as PulseShaftPowerAlgorithm;

                    refSignal = algo.GetRefSignal();
                    if (refSignal != null)
                    {
                        SetRefSignal(refSignal);
                        return;
                    }
                }
            }
        }
        public override void RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);

            if (!string.IsNullOrEmpty(m_RefPulseSignalSerial))
            {
                // Same order as after opening a run: the serial is resolved against the source and
                // destination time analyses, then the first algorithm reference found wins.
                SetRefSignal(Signal.FindSignal(54, this.m_RefPulseSignalSerial, iFind, sourceTimeAnalysis, desTimeAnalysis));
            }

            if (Algorithms.Count > 0)
            {
                Signal refSignal = null;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    PulseShaftPowerAlgorithm algo = Algorithms[i] as PulseShaftPowerAlgorithm;

                    refSignal = algo.GetRefSignal();
                    if (refSignal != null)
                    {
                        SetRefSignal(refSignal);
                        return;
                    }
                }
            }
        }


        protected void SetRefSignal(Signal refSignal)
        {
            // The handler is detached from the previous signal before the field is replaced, so a
            // deleted old reference cannot clear the new one.
            RemoveDelSignalEvent(m_RefPulseSignal);

            m_RefPulseSignal = refSignal;
            // The early return leaves m_RefPulseSignalSerial unchanged, so clearing the reference
            // keeps the last serial.
            if (refSignal == null)
                return;

            AddDelSiganlEvent(m_RefPulseSignal);

            m_RefPulseSignalSerial =m_RefPulseSignal.GetSerialNumber();


        }

        private void AddDelSiganlEvent(Signal signal)
        {
            if (signal != null)
            {
                // Removing before adding keeps at most one subscription per signal, even when the
                // same signal is set again.
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(signal_EventDelSignal);

                signal.EventDelSignal += new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            }
        }

        private void RemoveDelSignalEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            }
        }

        private void signal_EventDelSignal(object sender, SignalEventArgs e)
        {
            // Clears the live reference but not the serial, because SetRefSignal(null) returns
            // before updating it.
            SetRefSignal(null);
        }

        public Signal GetRefSignal()
        {
            Signal resSignal = null;

            // Each PulseShaftPowerAlgorithm overwrites resSignal in turn, so the result comes from
            // the last such algorithm in the list, even if that result is null.
            foreach (DHAlgorithm algo in Algorithms)
            {
                if (!(algo is PulseShaftPowerAlgorithm))
                {
                    continue;
                }

                resSignal = ((PulseShaftPowerAlgorithm)algo).GetRefSignal();
            }

            if (resSignal != null)
                return resSignal;

            // Falls back to the group's own reference only when that last algorithm result is null
            // or there are no such algorithms.
            return m_RefPulseSignal;
        }

        /// <summary>
        /// 删除脉冲信号
        /// </summary>
        /// <param name="signal"></param>
        public void DelPulseSignal(Signal signal)
        {
            foreach (DHAlgorithm algo in Algorithms)
            {
                if (!(algo is PulseShaftPowerAlgorithm))
                    continue;

                ((PulseShaftPowerAlgorithm)algo).DelPulseSignal(signal);
            }

            // Removes any algorithm whose source list became empty after the pulse signal was
            // taken out.
            Algorithms.RemoveAll(F => F.SourceSignals.Count == 0);
        }

        /// <summary>
        /// 增加新的算法模块
        /// </summary>
        /// <param name="sourcesignal"></param>
        /// <param name="refSignal"></param>
        /// <returns></returns>
        public List<Signal> AddShaftPowerAlgorithm(Signal refSignal, Signal sourcesignal)
        {
            // The group reference is set before the algorithm is created, so it is already in
            // place when linking runs.
            SetRefSignal(refSignal);

            PulseShaftPowerAlgorithm algo = CreateShaftPowerAlgorithm();

            //构造输入信号源列表
            return algo.LinkSignal(new Signal[] { sourcesignal, refSignal });
        }
        /// <summary>
        /// 修改参考脉冲信号
        /// </summary>
        /// <param name="newSignal"></param>
        public void ChangeRefPulseSignal(Signal newSignal)
        {
            SetRefSignal(newSignal);

            foreach (DHAlgorithm algo in Algorithms)
            {
                if (!(algo is PulseShaftPowerAlgorithm))
                    continue;

                ((PulseShaftPowerAlgorithm)algo).ChangeRefPulseSignal(newSignal);
            }

            // Algorithms that lost all their source signals while changing the reference are
            // dropped.
            Algorithms.RemoveAll(F => F.SourceSignals.Count == 0);
        }

        /// <summary>
        /// 是否是相同轴功率节点
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
                return false;

            // Besides the base checks, only the group's type is compared; the reference signal
            // serial plays no part.
            PulseShaftPowerGroup refGroup = group as PulseShaftPowerGroup;
            if( refGroup == null)
                return false;

            return true;
        }


        public override bool IsSupportEditMath()
        {
            return true;
        }



        protected override List<int> GetAllDesSignalID()
        {
            List<int> sSigalIdLst = new List<int>();
            // Copies the supported types into a fresh list, so callers can change the result
            // without touching PulseShaftPowerAlgorithm.SupportSignalType.
            sSigalIdLst.AddRange(PulseShaftPowerAlgorithm.SupportSignalType);
            return sSigalIdLst;
        }


        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            List<Signal> res = new List<Signal>();

            Signal refSignal = GetRefSignal();
            // No algorithm can be built without a reference, so an empty list is returned and
            // nothing is created.
            if (refSignal == null)
            {
                return res;
            }


            // One algorithm per unlinked signal, for example three signals give three algorithms,
            // each paired with the same reference.
            for (int i = 0; i < notlinkSignals.Count; i++)
            {
                DHAlgorithm algo = CreateShaftPowerAlgorithm();

                if (algo != null)
                {
                    List<Signal> cursignal = algo.LinkSignal(new Signal[] { notlinkSignals[i], refSignal });
                    res.AddRange(cursignal);
                }
            }

            return res;
        }

        protected override void DelAlgorithmNotFromSourceGroup(Group sourceGroup)
        {
            List<Signal> desSignals = sourceGroup.GetAllDesSignals();

            //判断实体组是否有某个对象是属于当前组中算法的怒谏信号，如果没有，则需要删除
            List<DHAlgorithm> NeedDelAlgorithm = new List<DHAlgorithm>();
            // An algorithm is kept only if it has exactly two sources and every source that is not
            // a pulse position signal has a serial found among the source group's destination
            // signals. Example: sources [A, P] with P a pulse position signal are kept if A's
            // serial is in desSignals.
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                bool found = false;
                if (base.Algorithms[i].SourceSignals.Count != 2)
                {
                    found = true;
                }
                else
                {
                    for (int j = 0; j < base.Algorithms[i].SourceSignals.Count; j++)
                    {
                        if (base.Algorithms[i].SourceSignals[j].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE_POS)
                        {
                            continue;
                        }

                        if (desSignals.Exists(F => (F.GetSerialNumber() == base.Algorithms[i].SourceSignals[j].GetSerialNumber())))
                            continue;
                        else
                        {
                            found = true;
                            break;
                        }
                    }
                }

                if (found)
                    NeedDelAlgorithm.Add(base.Algorithms[i]);
            }
            // Deletion waits until the scan is over, so the indexed loop over Algorithms is not
            // affected by removals.
            for (int i = 0; i < NeedDelAlgorithm.Count; i++)
            {
                this.DeleteAlgorithm(NeedDelAlgorithm[i]);
            }
        }
    }

}
