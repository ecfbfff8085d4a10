/*
 * Builds and maintains shaft-power algorithms that share one group-wide ShaftPowerParam and one
 * reference signal, tracked both as a Signal object and as its serial string. Each algorithm is
 * created through CreateShaftPowerAlgorithm, which gives it its own Clone of the parameters and
 * registers it with the base group. LoadGroup and SaveGroup write the parameter node and the
 * reference serial first, then delegate to the base group. After cloning or reopening a run, the
 * reference is found again from the serial, then overridden by the first algorithm that already
 * holds a signal. SetRefSignal is the single point where the reference changes, so the deletion
 * handler and the serial always follow it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    // 轴功率
    public class ShaftPowerGroup : Group
    {
        /// <summary>
        /// Element name for the reference serial; LoadGroup and SaveGroup both use it, so the saved
        /// and loaded names always match.
        /// </summary>
        protected const string XML_REFSERIAL = "RefSignalSerial";

        /// <summary>
        /// Template parameters for the group; algorithms receive the result of Clone rather than
        /// this instance, and IsSameParamGroup compares only its m_Coief.
        /// </summary>
        private ShaftPowerParam m_ShaftPowerParam = new ShaftPowerParam();

        /// <summary>
        /// 转速信号，信号通过序号执行，需要执行
        /// </summary>
        private Signal m_RefRenneliaSignal;

        /// <summary>
        /// Keeps the link across save, load and clone; SetRefSignal updates it only for a non-null
        /// signal, so clearing the signal leaves the last serial in place.
        /// </summary>
        private string m_RefRenneliaSignalSerial;

        public ShaftPowerGroup()
            :base()
        {
            // Same code as the only type CreateDHAlgorithm answers; any other type yields null
            // there.
            m_GroupType = 19;
            m_RefRenneliaSignalSerial = "";
        }

        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            if (type == 19)
            {
                return this.CreateShaftPowerAlgorithm();
            }
            else return null;
        }

        public ShaftPowerAlgorithm CreateShaftPowerAlgorithm()
        {
            ShaftPowerAlgorithm algo = new ShaftPowerAlgorithm();
            algo.m_ShaftPowerParam = m_ShaftPowerParam.Clone();
            // The algorithm is initialised before AddAlgorithm registers it with the group.
            InitialAlgorithm(algo);
            AddAlgorithm(algo);
            return algo;
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            System.Xml.XmlNode shaft_node = node.SelectSingleNode("ShaftPowerParam");
            // If the node is missing, the current parameter values stay unchanged.
            if (shaft_node != null)
            {
                m_ShaftPowerParam.LoadParamNode(shaft_node);
            }
            ObdeVio.ExtFun.GetValue(node, XML_REFSERIAL, ref m_RefRenneliaSignalSerial);
            // The group's own fields are read before the base group loads its part.
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            // Uses the same element name that LoadGroup selects.
            XmlElement a_node = node.OwnerDocument.CreateElement("ShaftPowerParam");
            m_ShaftPowerParam.SaveParamNode(a_node);               
            node.AppendChild(a_node);
            ObdeVio.ExtFun.AddChild(node, XML_REFSERIAL, m_RefRenneliaSignalSerial);
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // Relies on the base Clone returning a ShaftPowerGroup; only the serial is copied
            // here, and the Signal is resolved later by one of the Replace methods.
            ShaftPowerGroup group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as ShaftPowerGroup;
            group.m_ShaftPowerParam = m_ShaftPowerParam.Clone();
            group.m_RefRenneliaSignalSerial = m_RefRenneliaSignalSerial;
            return group;
        }

        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            base.ReplaceSourceSignalAfterClone(dictionary);
            // The dictionary is keyed by serial; when the serial has no entry, the current
            // reference signal is kept.
            if (!string.IsNullOrEmpty(m_RefRenneliaSignalSerial) && dictionary.ContainsKey(m_RefRenneliaSignalSerial))
            {
                SetRefSignal(dictionary[m_RefRenneliaSignalSerial]);
            }
        }

        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials,
            List<Signal> signals,
            ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
            // Looks up nothing new; reapplying the current signal re-subscribes the deletion
            // handler and refreshes the serial from it.
            SetRefSignal(m_RefRenneliaSignal);
        }

        public override void RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            base.RepalceSourceSignalAfterOpenRun(ifind);            
            Signal refsignal = null;
            if (!string.IsNullOrEmpty(m_RefRenneliaSignalSerial))
            {
                // Tries each supported type in order and keeps the first match; if none matches,
                // SetRefSignal(null) clears the signal but keeps the serial.
                foreach (int type in SharftConfig.SupportRenneliaSignal)
                {
                    refsignal = ifind.FindSignal(type, m_RefRenneliaSignalSerial);
                    if (refsignal == null)
                        continue;
                    else
                        break;
                }
                SetRefSignal(refsignal);
            }
            // A signal held by an algorithm overrides the lookup above; the first non-null one
            // wins and ends the method.
            if (m_Algorithms.Count > 0)
            {
                for (int i = 0; i < m_Algorithms.Count; i++)
                {
                    ShaftPowerAlgorithm al = m_Algorithms[i] as ShaftPowerAlgorithm;
                    Signal s = al.GetRenneliaSignal();

                    if (s != null)
                    {
                        SetRefSignal(s);
                        return;
                    }
                }
            }
        }
        
        public override void RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {            
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            if (!string.IsNullOrEmpty(m_RefRenneliaSignalSerial))
            {
                Signal s = null;
                // Same search as after opening a run, but resolved through the source and
                // destination time analyses.
                foreach (int type in SharftConfig.SupportRenneliaSignal)
                {
                    s = Signal.FindSignal(type, m_RefRenneliaSignalSerial, iFind, sourceTimeAnalysis, desTimeAnalysis);
                    if (s != null)
                    {
                        break;
                    }
                }
                SetRefSignal(s);
            }
            if (this.m_Algorithms.Count > 0)
            {
                for (int i = 0; i < this.m_Algorithms.Count; i++)
                {
                    ShaftPowerAlgorithm algorithm = this.m_Algorithms[i] as ShaftPowerAlgorithm;
                    Signal inputSignal = algorithm.GetRenneliaSignal();
                    if (inputSignal != null)
                    {
                        SetRefSignal(inputSignal);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 设置转速参考信号，负责释放当前信号并监测新信号
        /// </summary>
        protected void SetRefSignal(Signal refSignal)
        {
            // The handler must leave the old signal before the swap; otherwise deleting the old
            // signal would still clear the new reference.
            RemoveDelSignalEvent(m_RefRenneliaSignal);
            m_RefRenneliaSignal = refSignal;
            AddDelSiganlEvent(refSignal);
            if (refSignal != null)
            {
                m_RefRenneliaSignalSerial = refSignal.GetSerialNumber();
            }
        }

        private void AddDelSiganlEvent(Signal signal)
        {
            if (signal != null)
            {
                // Removing before adding means repeated calls with the same signal leave exactly
                // one subscription.
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(signal_EventDelSignal);
                signal.EventDelSignal += new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            }
        }

        private void RemoveDelSignalEvent(Signal signal)
        {
            if (signal != null)
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(signal_EventDelSignal);
        }

        private void signal_EventDelSignal(object sender, SignalEventArgs e)
        {
            // A deleted reference is dropped; the serial remains, so a later lookup can find a
            // replacement.
            SetRefSignal(null);
        }

        public Signal GetRenneliaSignal()
        {
            // Stops at the first ShaftPowerAlgorithm even if its signal is null, and only then
            // falls back to the group's own reference.
            Signal sc = null;
            foreach(var a in this.m_Algorithms)
            {
                if (a is ShaftPowerAlgorithm)
                {
                    sc = (a as ShaftPowerAlgorithm).GetRenneliaSignal();
                    break;
                }
            }
            if (sc == null)
                sc = this.m_RefRenneliaSignal;
            return sc;
        }

        public void DelTorqueSignal(Signal signal)
        {
            foreach (var a in this.m_Algorithms)
            {
                if (a is ShaftPowerAlgorithm)
                {
                    (a as ShaftPowerAlgorithm).DelTorqueSignal(signal);
                }
            }
        }

        public List<Signal> AddShaftPowerAlgorithm(Signal renneliaSignal,Signal sourcesignal)
        {
            // Both the group reference and the new algorithm's link use renneliaSignal; the
            // returned list is whatever LinkSignal produces.
            this.SetRefSignal(renneliaSignal);
            ShaftPowerAlgorithm algorithm = CreateShaftPowerAlgorithm();
            return algorithm.LinkSignal(sourcesignal,renneliaSignal);
        }

        public void ChangeRenneliaSignal(Signal newSignal)
        {
            // The group reference changes first, then every shaft-power algorithm is switched to
            // the same signal.
            SetRefSignal(newSignal);
            foreach (var a in this.m_Algorithms)
            {
                if (a is ShaftPowerAlgorithm)
                {
                    (a as ShaftPowerAlgorithm).ChangeRenneliaSignal(newSignal);
                }
            }
        }

        public void ChangeDesSignalUnit(Signal shaftSignal, string strUnit)
        {
            // The unit change is stored for future algorithms, but among existing ones only those
            // whose DesSignals contain shaftSignal are changed.
            this.m_ShaftPowerParam.ChangeShaftPowerUnit(strUnit);            
            foreach (var a in this.m_Algorithms)
            {
                if (a is ShaftPowerAlgorithm)
                {
                    if ((a as ShaftPowerAlgorithm).DesSignals.Contains(shaftSignal))
                        (a as ShaftPowerAlgorithm).ChangeDesSignalUnit(shaftSignal, strUnit);
                }
            }
        }

        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
                return false;
            ShaftPowerGroup shaftgroup = group as ShaftPowerGroup;
            if (shaftgroup == null)
                return false;
            if (shaftgroup.m_ShaftPowerParam.m_Coief != this.m_ShaftPowerParam.m_Coief)
                return false;
            return true;
        }
        public override bool IsSupportEditMath()
        {
            return true;
        }

        protected override List<int> GetAllDesSignalID()
        {
            List<int> retSignalType = new List<int>();
            // The destination IDs are exactly the signal types the algorithm supports.
            retSignalType.AddRange(ShaftPowerAlgorithm.SupportSignalType);
            return retSignalType;
        }


        /// <summary>
        /// 创建一个自动关联的组对应的算法
        /// </summary>
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            List<Signal> retSignal = new List<Signal>();
            Signal tachosignal = this.GetRenneliaSignal();
            // Without a reference signal, no algorithm can be linked, so an empty list is
            // returned.
            if (tachosignal == null)
                return retSignal;
            // One algorithm per unlinked signal, each paired with the same reference; for example,
            // 3 unlinked signals create 3 algorithms.
            for (int i = 0; i < notlinkSignals.Count; i++)
            {
                DHAlgorithm newalgorithm = this.CreateShaftPowerAlgorithm();
                if (newalgorithm != null)
                {
                    List<Signal> algosignal = newalgorithm.LinkSignal(notlinkSignals[i], tachosignal);
                    retSignal.AddRange(algosignal);
                }
            }
            return retSignal;
        }

        protected override void DelAlgorithmNotFromSourceGroup(Group sourceGroup)
        {
            List<Signal> sourGroupSignal = sourceGroup.GetAllDesSignals();
            List<DHAlgorithm> delAlgor = new List<DHAlgorithm>();
            // An algorithm is marked for deletion at its first source signal that is neither a
            // supported reference type nor, by serial, among the source group's destination
            // signals. For example, sources [reference, torque X] are dropped when X's serial is
            // absent.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                bool bExists = false;
                for (int j = 0; j < m_Algorithms[i].SourceSignals.Count; j++)
                {
                    int signaltype = m_Algorithms[i].SourceSignals[j].GetSignalType();
                    if (SharftConfig.SupportRenneliaSignal.Contains(signaltype)
                        || sourGroupSignal.Exists(F => F.GetSerialNumber() == m_Algorithms[i].SourceSignals[j].GetSerialNumber()))
                    {
                        continue;
                    }
                    else
                    {
                        bExists = true;
                        break;
                    }
                }
                if (bExists)
                {
                    delAlgor.Add(m_Algorithms[i]);
                }
            }
            // Deletion happens after the scan so m_Algorithms isn't changed while it is being
            // indexed.
            for (int i = 0; i < delAlgor.Count; i++)
            {
                DeleteAlgorithm(delAlgor[i]);
            }
        }
    }
}
