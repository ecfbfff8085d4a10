/*
 * Manages a group of correlation algorithms that all compare against one shared reference signal.
 * Each algorithm is linked as [reference, compared signal], so other methods read SourceSignals[0]
 * as the reference and SourceSignals[1] as the compared signal. The group keeps a template
 * parameter set: each new algorithm gets its own clone of it, and the setters push changes into
 * existing algorithms. The reference is held both as a live Signal and as a type/serial pair,
 * which is saved to XML and used to find the signal again after a load or clone. SetRefSignal
 * subscribes to the reference's deletion event so the group can drop the reference when that
 * signal goes away.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace Algorithm
{
    public class CorrelationGroup : Group
    {
        /// <summary>
        /// Template parameters; CreateCorrelationAlgorthm gives each new algorithm its own clone of
        /// this object.
        /// </summary>
        public CorrelationAlgParam m_algParam;
        protected const string XML_REFTYPE = "RefSignalType";
        protected const string XML_REFSERIAL = "RefSignalSerial";
        /// <summary>
        /// Shared by all instances; when set, each newly constructed group starts from a clone of
        /// it instead of default parameters.
        /// </summary>
        public static CorrelationAlgParam m_StaticParam;
        /// <summary>
        /// Live reference object; it can be null while m_RefSignalSerial still holds the key from
        /// an earlier reference.
        /// </summary>
        private Signal m_RefSignal;
        /// <summary>
        /// Lookup key for the reference; only a non-null signal passed to SetRefSignal overwrites
        /// it, so clearing the reference leaves the last serial and type in place.
        /// </summary>
        private string m_RefSignalSerial;
        private int m_RefSignalType;

        #region 构造函数
        public CorrelationGroup()
            : base()
        {
            m_RefSignalSerial = "";
            m_algParam = new CorrelationAlgParam();
            m_GroupType = GROUP_TYPE.CORRELATION_GROUP;
            m_GroupName = "CorrelationGroup";
            // Cloned so that later setter changes on this group do not alter the static template
            // or other groups.
            if (m_StaticParam != null)
                m_algParam = m_StaticParam.Clone();
        }
        #endregion

        #region 属性

        #region  是否平频移
        /// <summary>
        /// Stores the flag in the template for future algorithms, pushes it into each existing
        /// CorrelationAlgorithm (other algorithm types are skipped), then refreshes the group.
        /// </summary>
        public void Setppyy(bool isppyy)
        {
            m_algParam.m_ppfltyy = isppyy;
            for (int i = 0; i < Algorithms.Count; i++)
            {
                CorrelationAlgorithm a = Algorithms[i] as CorrelationAlgorithm;
                if (a != null)
                    a.Setppyy(isppyy);
            }
            UpdateGroup();
        }
        #endregion

        #region  是否平偏移
        public void Setppxx(bool isppxx)
        {
            m_algParam.m_ppfltxx = isppxx;
            for (int i = 0; i < Algorithms.Count; i++)
            {
                CorrelationAlgorithm a = Algorithms[i] as CorrelationAlgorithm;
                if (a != null)
                    a.Setppxx(isppxx);
            }
            UpdateGroup();
        }
        #endregion

        #region 分析点数
        /// <summary>
        /// Same pattern as the flag setters, but with no UpdateGroup call after the loop.
        /// </summary>
        public void SetAnalysisCount(int analysisCount)
        {
            m_algParam.m_AnalysisCount = analysisCount;
            for (int i = 0; i < Algorithms.Count; i++)
            {
                CorrelationAlgorithm a = Algorithms[i] as CorrelationAlgorithm;
                if (a != null)
                {
                    a.SetAnalysisCount(analysisCount);
                }
            }
        }

        #endregion

        #region Clone
        /// <summary>
        /// The base clone builds the new node; the cast assumes it is a CorrelationGroup. Only the
        /// serial and type are copied, not m_RefSignal, so the clone's live reference is bound
        /// later by ReplaceSourceSignalAfterClone.
        /// </summary>
        public override Group Clone(Analysis cloneParentAnalysis,
               PassParam passparam, string strDirectory, bool bNew)
        {
            CorrelationGroup node = base.Clone(cloneParentAnalysis,
                            passparam, strDirectory, bNew) as CorrelationGroup;

            node.m_RefSignalSerial = m_RefSignalSerial;
            node.m_RefSignalType = m_RefSignalType;
            node.m_algParam = m_algParam.Clone();
            return node;
        }
        #endregion

        #region Loadgroup SaveGroup

        /// <summary>
        /// Reads the reference keys and the parameters before the base load. Only the keys are
        /// restored here; the live signal is looked up in RepalceSourceSignalAfterOpenRun.
        /// </summary>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            ObdeVio.ExtFun.GetValue(node, XML_REFTYPE, ref m_RefSignalType);
            ObdeVio.ExtFun.GetValue(node, XML_REFSERIAL, ref m_RefSignalSerial);
            m_algParam.ReadAlgParamEx(node);
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        /// <summary>
        /// Writes the same items that LoadGroup reads, in the same order, before the base content.
        /// </summary>
        public override void SaveGroup(XmlElement node)
        {
            m_algParam.SaveAlgParamEx(node);
            ObdeVio.ExtFun.AddChild(node, XML_REFTYPE, m_RefSignalType);
            ObdeVio.ExtFun.AddChild(node, XML_REFSERIAL, m_RefSignalSerial);
            base.SaveGroup(node);
        }

        #endregion

        //克隆结束之后需要将源信号替换为克隆的信号
        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            base.ReplaceSourceSignalAfterClone(dictionary);
            // Rebinds to the cloned signal with the same serial; if that serial is not in the map,
            // the old m_RefSignal stays in place.
            if (!string.IsNullOrEmpty(m_RefSignalSerial) && dictionary.ContainsKey(m_RefSignalSerial))
            {
                SetRefSignal(dictionary[m_RefSignalSerial]);
            }
        }

        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
            // Re-applying the current reference re-registers its deletion handler and refreshes
            // the stored type and serial.
            SetRefSignal(m_RefSignal);
        }

        //打开Run后续处理
        public override void RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            base.RepalceSourceSignalAfterOpenRun(ifind);

            if (!string.IsNullOrEmpty(m_RefSignalSerial))
            {
                // Resolves the saved type/serial pair to a signal; the loop below may then replace
                // it.
                Signal refSignal = ifind.FindSignal(m_RefSignalType, m_RefSignalSerial);
                SetRefSignal(refSignal);
            }

            if (Algorithms.Count <= 0)
                return;


            // Each algorithm with sources overwrites the reference, so the last one wins. For
            // example, with algorithms linked [r1,s1] and [r2,s2], the reference ends as r2, while
            // GetRefSourceSignal would return r1.
            for (int i = 0; i < Algorithms.Count; i++)
            {
                if (Algorithms[i].SourceSignals.Count == 0)
                    continue;
                SetRefSignal(Algorithms[i].SourceSignals[0]);
            }



        }

        /// <summary>
        /// 其它工程克隆过来后替换源信号
        /// </summary>
        /// <param name="iFind"></param>
        /// <param name="sourceTimeAnalysis"></param>
        /// <param name="desTimeAnalysis"></param>
        public override void RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis,
            ITimeAnalysisQuery desTimeAnalysis)
        {
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);

            if (!string.IsNullOrEmpty(m_RefSignalSerial))
            {
                // Same order as the open-run case, but the lookup goes through Signal.FindSignal
                // with the source and destination analyses.
                Signal refSignal = Signal.FindSignal(m_RefSignalType, m_RefSignalSerial, iFind, sourceTimeAnalysis, desTimeAnalysis);
                SetRefSignal(refSignal);
            }

            if (Algorithms.Count <= 0)
                return;


            for (int i = 0; i < Algorithms.Count; i++)
            {
                if (Algorithms[i].SourceSignals.Count == 0)
                    continue;
                SetRefSignal(Algorithms[i].SourceSignals[0]);
            }
        }

        /// <summary>
        /// Factory used by the base class: only type code 10 produces an algorithm (a correlation
        /// one, already added to the group); any other code returns null.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {

            DHAlgorithm	ret;            
	        switch(t)
	        {
            case 10:
                {
                    ret = this.CreateCorrelationAlgorthm();
                }
                break;
	        default:
		        ret = null;
                break;
	        }
	        return ret;
        }

        #endregion

        #region 方法

        /// <summary>
        /// Prefers the reference of the first algorithm that has sources and falls back to the
        /// stored m_RefSignal only when no algorithm has any.
        /// </summary>
        public Signal GetRefSourceSignal()
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                if (Algorithms[i].SourceSignals.Count == 0)
                    continue;
                return Algorithms[i].SourceSignals[0];
            }
            return m_RefSignal;
        }

        /// <summary>
        /// Updates the group reference and each correlation algorithm's reference, then refreshes
        /// the group once.
        /// </summary>
        public void ChangeRefSignal(Signal _signal)
        {
            SetRefSignal(_signal);
            for (int i = 0; i < Algorithms.Count; i++)
            {
                CorrelationAlgorithm alg = Algorithms[i] as CorrelationAlgorithm;
                if (alg == null)
                    continue;
                alg.ChangeRefSourceSignal(_signal);
            }
            UpdateGroup();
        }

        protected void SetRefSignal(Signal refSignal)
        {
            // Unsubscribes from the old reference first, so a later deletion of that old signal no
            // longer clears the new one.
            RemoveDelSignalEvent(m_RefSignal);
            m_RefSignal = refSignal;
            AddDelSiganlEvent(refSignal);

            // For null, the live reference is cleared but the saved type and serial are left
            // untouched.
            if (refSignal == null)
                return;
            m_RefSignalType = refSignal.GetSignalType();
            m_RefSignalSerial = refSignal.GetSerialNumber();
        }

        private void AddDelSiganlEvent(Signal signal)
        {
            if (signal == null)
                return;
            // Removing before adding keeps repeated calls with the same signal from registering
            // the handler twice.
            signal.EventDelSignal-= new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            signal.EventDelSignal+=new EventHandler<SignalEventArgs>(signal_EventDelSignal);
        }

        private void RemoveDelSignalEvent(Signal signal)
        {
            if (signal == null)
                return;
            signal.EventDelSignal-= new EventHandler<SignalEventArgs>(signal_EventDelSignal);
        }

        void signal_EventDelSignal(object sender, SignalEventArgs e)
        {
            // Deleting the referenced signal clears the live reference; the stored keys remain.
            SetRefSignal(null);
        }
        /// <summary>
        /// Matches on the serial of the second source signal and returns the first match.
        /// sourcesignal must be non-null because its serial is read directly.
        /// </summary>
        public CorrelationAlgorithm FindCorrelationAlg(Signal sourcesignal)
        {
            CorrelationAlgorithm ret = null;

            for (int i = 0; i < Algorithms.Count; i++)
            {
                ret = Algorithms[i] as CorrelationAlgorithm;

                if (ret == null)
                    continue;

                if (ret.SourceSignals.Count > 1 && ret.SourceSignals[1].GetSerialNumber() == sourcesignal.GetSerialNumber())
                {
                    return ret;
                }
            }
            return null;
        }
        public void DelAlg(DHAlgorithm Alg)
        {
            if (Alg == null)
                return;
            DeleteAlgorithm(Alg);
            UpdateGroup();
        }

        /// <summary>
        /// 添加相关分析算法
        /// </summary>
        /// <param name="refSignal"></param>
        /// <param name="sourcesignal"></param>
        public List<Signal> AddCorrelationAlgorithm( Signal refSignal, Signal sourcesignal)
        {
            SetRefSignal(refSignal);//设置公共参考信号
            CorrelationAlgorithm alg = CreateCorrelationAlgorthm();
            List<Signal> retlist = alg.LinkSignal(new Signal[] { refSignal, sourcesignal });
            UpdateGroup();
           
            return retlist;
        }

        private CorrelationAlgorithm CreateCorrelationAlgorthm()
        {
            CorrelationAlgorithm alg = new CorrelationAlgorithm();
            // Each algorithm gets its own parameter copy; it is initialised before being added to
            // Algorithms.
            alg.m_algParam = m_algParam.Clone();
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }

        /// <summary>
        /// 根据源信号获取目标信号
        /// </summary>
        /// <param name="_signal"></param>
        /// <returns></returns>
        public List<Signal> GetDesSignalBySource2(Signal _signal)
        {
            List<Signal> retlst = new List<Signal>();

            if (_signal == null)
            {
                return retlst;
            }

            for (int i = 0; i < Algorithms.Count; i++)
            {
                List<Signal> lstSourceSignals = Algorithms[i].SourceSignals;
                if (lstSourceSignals.Count > 1 && lstSourceSignals[1].GetSerialNumber() == _signal.GetSerialNumber())
                {
                    retlst = Algorithms[i].DesSignals;
                    break;
                }
            }
            return retlst;
        }


        /// <summary>
        /// 判断是否已有以该信号为第二个源信号的相关算法
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        internal bool IsExistSourceSignalEx(Signal signal)
        {
            if (signal == null)
            {
                return false;
            }

            for (int i = 0; i < Algorithms.Count; i++)
            {
                CorrelationAlgorithm alg = Algorithms[i] as CorrelationAlgorithm;
                if (alg == null)
                    continue;
                if (alg.SourceSignals.Count > 1 && alg.SourceSignals[1].GetSerialNumber() == signal.GetSerialNumber())
                {
                    return true;
                }
            }
            return false;
        }
       
        
        #endregion

        #region 克隆过程判断

        public override bool IsSameParamGroup(Group group)
        {
            CorrelationGroup t = group as CorrelationGroup;
            // Checked in order: base parameters, then the type, then the correlation parameters.
            // The object is cast before the checks, but the type is only tested after the base
            // check passes.
            if (!base.IsSameParamGroup(group))
                return false;
            else
                if (t == null)
                    return false;
            
            return t.m_algParam.IsSameParam(m_algParam);
        }
        #endregion


        #region  IEditMath
        public override bool IsSupportEditMath()
        {
            return true;
        }
        #endregion

        #region 自动链接
        protected override List<int> GetAllDesSignalID()
        {
            List<int> lst = new List<int>();
            // The destination signal types offered for auto-linking come from
            // CorrelationAlgorithm.SupportSignalType.
            lst.AddRange(CorrelationAlgorithm.SupportSignalType);
            return lst;
        }

        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            List<Signal> ret = new List<Signal>();
            // With no existing reference, the first unlinked signal becomes the reference. This
            // requires notlinkSignals to be non-empty. Example: no algorithms and unlinked [a,b]
            // gives reference a, with algorithms linked [a,a] and [a,b].
            Signal refSignal =  GetRefSourceSignal();
            if (refSignal == null)
                refSignal = notlinkSignals[0];
            for (int i = 0; i < notlinkSignals.Count; i++)
            {
                List<Signal> linkinfo = AddCorrelationAlgorithm(refSignal, notlinkSignals[i]);
                ret.AddRange(linkinfo);
            }

            return ret;
        }

        protected override void DelAlgorithmNotFromSourceGroup(Group sourceGroup)
        {
            // After the base removes algorithms, the reference is cleared if no destination signal
            // of the source group has its serial.
            base.DelAlgorithmNotFromSourceGroup(sourceGroup);
            Signal refSignal = GetRefSourceSignal();
            if (refSignal != null)
            { 
                List<Signal> retlist = sourceGroup.GetAllDesSignals();
                if (!retlist.Exists(F => F.GetSerialNumber() == refSignal.GetSerialNumber()))
                {
                    SetRefSignal(null);
                }
            }
        }
        #endregion


    }
}
