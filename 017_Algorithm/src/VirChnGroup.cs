/*
 * Manages VirChnAlgorithm instances for a group: source signals are linked through the group's
 * first algorithm, and one is created on demand when the group holds none. Load, save and clone
 * pass straight to the base Group, while signal deletion and pruning against a source group do
 * nothing. WinTypeItem is a separate holder pairing a display index and text with a WIN_TYPE
 * value.
 */
using System.Collections.Generic;
using System.Xml;

namespace Algorithm
{
    public class VirChnGroup : Group
    {
        /// <summary>
        /// Builds the algorithm, lets the base InitialAlgorithm set it up, and adds it to
        /// m_Algorithms before returning it, so later reads of m_Algorithms[0] find it.
        /// </summary>
        protected VirChnAlgorithm CreateVirAlogrithm()
        {
            VirChnAlgorithm virChn = new VirChnAlgorithm();
            InitialAlgorithm(virChn);
            this.AddAlgorithm(virChn);
            return virChn;
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group group2 = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            return group2;
        }

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm algorithem2 = null;
            // Only type code 0 yields an algorithm; any other value returns null.
            if (t == 0)
            {
                algorithem2 = this.CreateVirAlogrithm();
            }
            return algorithem2;
        }

        /// <summary>
        /// Links every given signal in a single LinkSignal call on the first algorithm, creating
        /// that algorithm when the group has none; the list is copied into an array in the same
        /// order.
        /// </summary>
        public List<Signal> LinkSourceSignal(List<Signal> lstSourceSignal)
        {
            VirChnAlgorithm m_algo;
            if (this.m_Algorithms.Count == 0)
            {
                m_algo = this.CreateVirAlogrithm();
            }
            else
            {
                m_algo = this.m_Algorithms[0] as VirChnAlgorithm;
            }
            Signal[] sourceSignals = new Signal[lstSourceSignal.Count];
            for (int i = 0; i < sourceSignals.Length; i++)
            {
                sourceSignals[i] = lstSourceSignal[i];
            }
            return m_algo.LinkSignal(sourceSignals);
        }

        public override void DelSignal(Signal delsignal)
        {
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }

        protected override List<int> GetAllDesSignalID()
        {
            List<int> list = new List<int>();
            // A new list is filled from SupportSignalType, so callers that change the result leave
            // the shared source as it was.
            list.AddRange(VirChnAlgorithm.SupportSignalType);
            return list;
        }

        /// <summary>
        /// If no algorithm exists, only the first unlinked signal is linked to a newly created one;
        /// for example, three unlinked signals and an empty group give one algorithm linked to the
        /// first signal. The result is the first algorithm's destination signals, or empty when the
        /// input is empty.
        /// </summary>
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            List<Signal> newDesSignals = new List<Signal>();
            if (notlinkSignals.Count == 0)
            {
                return newDesSignals;
            }
            if (this.m_Algorithms.Count == 0)
            {
                VirChnAlgorithm algo = this.CreateVirAlogrithm();
                Signal[] sourceSignals = new Signal[] { notlinkSignals[0] };
                algo.LinkSignal(sourceSignals);
            }
            // Checked again because the block above may have just added the algorithm.
            if (this.m_Algorithms.Count > 0)
            {
                newDesSignals.AddRange(this.m_Algorithms[0].DesSignals);
            }
            return newDesSignals;
        }

        protected override void DelAlgorithmNotFromSourceGroup(Group sourceGroup)
        {
        }
    }

    /// <summary>
    /// Pairs a display index and text with the WIN_TYPE value they stand for.
    /// </summary>
    public class WinTypeItem
    {
        private int m_nIndex;
        private string m_strWinType;
        private WIN_TYPE m_winType;

        public WinTypeItem()
        {
        }

        public int ShowIndex
        {
            get
            {
                return this.m_nIndex;
            }
            set
            {
                this.m_nIndex = value;
            }
        }

        public string ShowWinType
        {
            get
            {
                return this.m_strWinType;
            }
            set
            {
                this.m_strWinType = value;
            }
        }

        public WIN_TYPE RealWinType
        {
            get
            {
                return this.m_winType;
            }
            set
            {
                this.m_winType = value;
            }
        }
    }
}
