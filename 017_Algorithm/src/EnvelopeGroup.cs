/*
 * Manages a group of envelope algorithms that share one EnvelopeParam template. Each new algorithm
 * gets its own copy of m_Param. The Set methods write a value into the template and push it to
 * every existing algorithm, so current and later algorithms agree. SaveGroup and LoadGroup store
 * the template as an EnvelopeParam child element after the base group content, and Clone copies it
 * so the cloned group is independent. LinkSourceSignal reuses the first algorithm or creates one
 * on demand, and DelAlgBySignal removes the algorithms fed by a given signal.
 */
using System.Collections.Generic;
using System.Xml;
using System.Runtime.CompilerServices;
namespace Algorithm
{
    public class EnvelopeGroup : Group
    {
        /// <summary>
        /// Template for new algorithms. Each algorithm holds its own clone, so changes here reach
        /// existing algorithms only through the Set methods.
        /// </summary>
        public EnvelopeParam m_Param = new EnvelopeParam();
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnvelopeGroup()
        {
            // Type code 34 is the same value CreateDHAlgorithm accepts.
            m_GroupType = 34;
            m_GroupName = "Envelope";
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnvelopeAlgorithm CreateEnvelopeAlgorithm()
        {
            EnvelopeAlgorithm envelopeAlgorithm = null;
            envelopeAlgorithm = new EnvelopeAlgorithm();
            // Cloned so that later changes to the group template do not alter this algorithm's
            // parameters, and the reverse.
            envelopeAlgorithm.m_EnvelopeParam = m_Param.Clone();
            // Initialised before it is added to the group's list.
            InitialAlgorithm(envelopeAlgorithm);
            AddAlgorithm(envelopeAlgorithm);
            return envelopeAlgorithm;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm result = null;
            // Any other type code yields null.
            if (t == 34)
                result = this.CreateEnvelopeAlgorithm();
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveGroup(XmlElement node)
        {
            XmlElement xmlElement = null;
            // Base content is written first, and the parameters follow as a single child element.
            base.SaveGroup(node);
            xmlElement = node.OwnerDocument.CreateElement("EnvelopeParam");
            m_Param.SaveParam(xmlElement);
            node.AppendChild(xmlElement);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            XmlNode xmlNode = null;
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
            xmlNode = node.SelectSingleNode("EnvelopeParam");
            // If the element is absent, m_Param keeps its current values, such as the constructor
            // defaults for a new group.
            if (xmlNode != null)
                m_Param.LoadParam(xmlNode);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passParam, string strDirectory, bool bNew)
        {
            EnvelopeGroup envelopeGroup = base.Clone(cloneParentAnalysis, passParam, strDirectory, bNew) as EnvelopeGroup;
            // Without a fresh copy, the clone would share the original's EnvelopeParam object, and
            // tuning one group would change the other.
            envelopeGroup.m_Param = m_Param.Clone();
            return envelopeGroup;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Signal> LinkSourceSignal(Signal souresignal)
        {
            EnvelopeAlgorithm envelopeAlgorithm = null;
            // In an empty group the first call creates the algorithm. Later calls link to
            // Algorithms[0], so all source signals go to that one algorithm.
            if (base.Algorithms.Count == 0)
            {
                envelopeAlgorithm = this.CreateEnvelopeAlgorithm();
            }
            else
            {
                envelopeAlgorithm = (base.Algorithms[0] as EnvelopeAlgorithm);
            }
            return envelopeAlgorithm.LinkSignal(new Signal[1]
            {
                souresignal
            });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DelAlgBySignal(Signal _signal)
        {
            if (_signal == null)
                return;
            // Walks backward so that removing the current entry does not shift the entries still
            // to be visited.
            for (int num = base.Algorithms.Count - 1; num >= 0; num--)
            {
                bool bFound = false;
                for (int i = 0; i < base.Algorithms[num].SourceSignals.Count; i++)
                {
                    // Signals are matched by serial number, not by reference.
                    if (base.Algorithms[num].SourceSignals[i].GetSerialNumber() == _signal.GetSerialNumber())
                    {
                        bFound = true;
                        break;
                    }
                }
                if (bFound)
                    DeleteAlgorithm(base.Algorithms[num]);
            }
            // Runs once after the loop, even when no algorithm matched.
            base.UpdateGroup();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsSupportEditMath()
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFreqWidth(int val)
        {
            // Stored in the template so later algorithms start with it, then pushed to each
            // existing algorithm.
            m_Param.m_FreqWidth = val;
            for (int num = 0; num < base.Algorithms.Count; num++)
            {
                EnvelopeAlgorithm envelopeAlgorithm = base.Algorithms[num] as EnvelopeAlgorithm;
                envelopeAlgorithm.SetFreqWidth(val);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLineCount(int val)
        {
            m_Param.m_LineCount = val;
            for (int num = 0; num < base.Algorithms.Count; num++)
            {
                EnvelopeAlgorithm envelopeAlgorithm = base.Algorithms[num] as EnvelopeAlgorithm;
                envelopeAlgorithm.SetLineCount(val);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetUpFreq(int val)
        {
            m_Param.m_UpFreq = val;
            for (int num = 0; num < base.Algorithms.Count; num++)
            {
                EnvelopeAlgorithm envelopeAlgorithm = base.Algorithms[num] as EnvelopeAlgorithm;
                envelopeAlgorithm.SetUpFreq(val);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDownFreq(int val)
        {
            m_Param.m_DownFreq = val;
            for (int num = 0; num < base.Algorithms.Count; num++)
            {
                EnvelopeAlgorithm envelopeAlgorithm = base.Algorithms[num] as EnvelopeAlgorithm;
                envelopeAlgorithm.SetDownFreq(val);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override List<int> GetAllDesSignalID()
        {
            List<int> list = new List<int>();
            // Returns a new list, so callers can change it without touching
            // EnvelopeAlgorithm.SupportSignalType.
            list.AddRange(EnvelopeAlgorithm.SupportSignalType);
            return list;
        }
    }
}
