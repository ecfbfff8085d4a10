/*
 * Manages a group of high-precision power spectrum algorithms that all share one reference signal.
 * The constructor copies settings from static defaults; the group-level setters then push each
 * change into every contained HPAlgorithm and into the group's own copy, so later-created
 * algorithms inherit it. AddHPAlgorithm and CreateAutoLinkAlgo pair the reference with each target
 * signal, one algorithm per pair. The reference is held as a live Signal plus its type and serial.
 * The type and serial are saved to and loaded from XML, and the various Replace/Repalce methods
 * use them to re-find the signal after cloning or reopening. While a reference is held, a delete
 * handler is subscribed on it so that its removal drops the group's reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ObdeVio;
using AnalysisInterface;
using TalveDor;
using System.Windows;

namespace Algorithm
{
    public class HPGroup : Group
    {

        /// <summary>
        /// XML element names for the reference signal's type and serial; SaveGroup and LoadGroup
        /// must use the same names for a saved group to reload its reference.
        /// </summary>
        protected const string XML_REFTYPE = "RefSignalType";
        protected const string XML_REFSERIAL = "RefSignalSerial";

        /// <summary>
        /// 高精度功率谱的参数配置类用来保存用户所做的配置信息
        /// </summary>
        public HP_SEL m_HPSel = null;
        /// <summary>
        /// Group-level FFT settings (window, overlap, average count). Each new algorithm gets a
        /// clone of them in CreateHPAlogrithm.
        /// </summary>
        public FFTAlgParam m_FFTAlgParam = null;
        /// <summary>
        /// Shared defaults for every HPGroup created afterwards; the constructor clones them, so
        /// later edits to one group do not write back here.
        /// </summary>
        public static HP_SEL m_StaticSelParam = new HP_SEL();
        public static FFTAlgParam m_StaticAlgParam = new FFTAlgParam();
        /// <summary>
        /// Live reference signal. The type and serial below outlive it, because SetRefSignal(null)
        /// leaves them at their last values, so saving and re-lookup still see the previous
        /// reference.
        /// </summary>
        private Signal m_RefSignal = null;
        /// <summary>
        /// Empty string means no reference is known; the lookup methods skip re-resolving in that
        /// case.
        /// </summary>
        private string m_RefSignalSerial = "";
        private int m_RefSignalType = 0;
        public HPGroup()
        {
            m_GroupType = AnalysisMothod.HighPowerSpectral;

            //根据默认的设置来初始化
            if (m_StaticSelParam != null)
            {
                // Cloned rather than shared so that a setter on this group cannot change the
                // static defaults or another group.
                m_HPSel = m_StaticSelParam.Clone();
            }
            else
            {
                m_HPSel = new HP_SEL();
            }
            m_GroupName = "HP";
            // Fallback instance, kept only when the static default is null; otherwise it is
            // replaced by a clone on the next line.
            m_FFTAlgParam = new FFTAlgParam();
            if (m_StaticAlgParam != null)
            {
                m_FFTAlgParam = m_StaticAlgParam.Clone();
            }
        }

        /// <summary>
        /// Each algorithm receives its own clones of the current group settings before being
        /// initialised and registered in the group. Settings changed later reach it only through
        /// the Set* methods.
        /// </summary>
        public HPAlgorithm CreateHPAlogrithm()
        {
            HPAlgorithm alg = new HPAlgorithm();
            alg.m_FFTAlgParam = this.m_FFTAlgParam.Clone();
            alg.m_HPSel = this.m_HPSel.Clone();
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }

        /// <summary>
        /// Only the high power spectral method type is handled; any other t returns null.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm alg = null;
            switch (t)
            {
                case AnalysisMothod.HighPowerSpectral:
                    alg = CreateHPAlogrithm();
                    break;
            }
            return alg;
        }

        /// <summary>
        /// Writes HPSel, then FFTAlgParam, then the reference type and serial, as children of node,
        /// and finally the base group data. LoadGroup reads the same element names back.
        /// </summary>
        public override void SaveGroup(XmlElement node)
        {
            XmlElement FFTNode;
            FFTNode = node.OwnerDocument.CreateElement("HPSel");
            node.AppendChild(FFTNode);
            m_HPSel.Save(FFTNode);

            //保存算法参数
            FFTNode = node.OwnerDocument.CreateElement("FFTAlgParam");
            node.AppendChild(FFTNode);
            m_FFTAlgParam.SaveAlgParam(FFTNode);
            ObdeVio.ExtFun.AddChild(node, XML_REFTYPE, this.m_RefSignalType);
            ObdeVio.ExtFun.AddChild(node, XML_REFSERIAL, m_RefSignalSerial);
            base.SaveGroup(node);
        }

        /// <summary>
        /// A missing HPSel or FFTAlgParam node leaves the current values, i.e. the defaults cloned
        /// in the constructor. Only the reference type and serial are restored here; the Signal
        /// itself is re-found later from them.
        /// </summary>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            XmlNode xmlNode;
            xmlNode = node.SelectSingleNode("HPSel");
            if (xmlNode != null)
            {
                m_HPSel.Load(xmlNode);
            }
            //读取算法参数
            xmlNode = node.SelectSingleNode("FFTAlgParam");
            if (xmlNode != null)
            {
                m_FFTAlgParam.ReadAlgParam(xmlNode);
            }
            ObdeVio.ExtFun.GetValue(node, XML_REFTYPE, ref m_RefSignalType);
            ObdeVio.ExtFun.GetValue(node, XML_REFSERIAL, ref m_RefSignalSerial);
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // The cast assumes base.Clone returned an HPGroup; any other type yields null and the
            // next line throws.
            Group another = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            HPGroup HPanother = another as HPGroup;
            HPanother.m_HPSel = this.m_HPSel.Clone();
            //克隆算法参数
            HPanother.m_FFTAlgParam = this.m_FFTAlgParam.Clone();
            // Only the serial and type are copied, not the Signal; ReplaceSourceSignalAfterClone
            // later maps the serial to the cloned signal.
            HPanother.m_RefSignalType = m_RefSignalType;
            HPanother.m_RefSignalSerial = m_RefSignalSerial;
            return HPanother;
        }

        /// <summary>
        /// Two groups match only if the base check passes, the other is an HPGroup, and both HPSel
        /// and FFT parameters compare equal. The reference signal is not compared.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (base.IsSameParamGroup(group) == false)
            {
                return false;
            }
            HPGroup HPgroup = group as HPGroup;
            if (HPgroup == null)
            {
                return false;
            }
            if (!HPgroup.m_HPSel.IsSameParam(m_HPSel))
            {
                return false;
            }
            return HPgroup.m_FFTAlgParam.IsSameParam(m_FFTAlgParam);
        }

        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            base.ReplaceSourceSignalAfterClone(dictionary);
            // dictionary is keyed by the old serial. If the old reference has no entry,
            // m_RefSignal stays as it was.
            if (!string.IsNullOrEmpty(m_RefSignalSerial) && dictionary.ContainsKey(m_RefSignalSerial))
            {
                this.SetRefSignal(dictionary[m_RefSignalSerial]);
            }
        }

        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals,
                ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
            // Re-applies the current reference so its delete handler is registered and its type
            // and serial are refreshed.
            SetRefSignal(m_RefSignal);
        }
        public override void RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            base.RepalceSourceSignalAfterOpenRun(ifind);
            // First resolves the stored type and serial through ifind. An algorithm's first source
            // signal then overrides that result; with several algorithms, the last one having
            // sources wins.
            if (!string.IsNullOrEmpty(m_RefSignalSerial))
            {
                Signal refsignal = ifind.FindSignal(m_RefSignalType, m_RefSignalSerial);
                SetRefSignal(refsignal);
            }
            if (this.Algorithms.Count > 0)
            {
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    if (Algorithms[i].SourceSignals.Count != 0)
                    {
                        //所有这个算法组的算法的信号应该都是换成一个参考信号
                        SetRefSignal(Algorithms[i].SourceSignals[0]);
                    }
                }
            }
        }

        public override void RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            // Same order as after opening a run: resolve by serial first, then let each
            // algorithm's first source overwrite it, the last one with a source winning.
            if (!string.IsNullOrEmpty(m_RefSignalSerial))
            {
                Signal sig = Signal.FindSignal(this.m_RefSignalType, m_RefSignalSerial, iFind, sourceTimeAnalysis, desTimeAnalysis);
                SetRefSignal(sig);
            }
            if (base.Algorithms.Count > 0)
            {
                 for(int i = 0; i < base.Algorithms.Count; i++)
                 {
                     if (base.Algorithms[i].SourceSignals.Count > 0)
                     {
                         SetRefSignal(base.Algorithms[i].SourceSignals[0]);
                     }
                 }
            }
        }

        public WIN_TYPE GetWindowType()
        {
            return m_FFTAlgParam.m_WindowParam.m_nWinType;
        }
        /// <summary>
        /// Pushes the window type into every HPAlgorithm, skipping other algorithm types, then
        /// stores it in the group parameters so later algorithms start with it.
        /// </summary>
        public void SetWindowType(WIN_TYPE winType)
        {
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                HPAlgorithm alg = m_Algorithms[i] as HPAlgorithm;
                if (alg != null)
                {
                    alg.SetWindowType(winType);
                }
            }
            m_FFTAlgParam.m_WindowParam.m_nWinType = winType;
        }

        /// <summary>
        /// 获取块大小
        /// </summary>
        /// <returns></returns>
        public int GetAnalysisBlockSize()
        {
            return m_HPSel.m_nAnalysisBlockSize;
        }

        /// <summary>
        /// 设置分析的块大小
        /// </summary>
        /// <param name="nBlockSize">块大小</param>
        public void SetAnalysisBlockSize(int nBlockSize)
        {
            m_HPSel.m_nAnalysisBlockSize = nBlockSize;

            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                HPAlgorithm alg = m_Algorithms[i] as HPAlgorithm;
                if (alg != null)
                {
                    alg.SetAnalysisBlockSize(nBlockSize);
                }
            }
        }

        /// <summary>
        /// 获取重叠系数
        /// </summary>
        /// <returns></returns>
        public int GetOverlap()
        {
            return m_FFTAlgParam.m_nOverlap;
        }
        /// <summary>
        /// 设置重叠系数
        /// 同时指派给所有子算法
        /// </summary>
        /// <param name="nOverlap">重叠系数</param>
        public void SetOverlap(int nOverlap)
        {
            // Only HPAlgorithm instances get the new overlap; the group value is updated
            // afterwards for algorithms created later.
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                HPAlgorithm hpalg = alg as HPAlgorithm;
                if (hpalg != null)
                {
                    hpalg.SetOverlap(nOverlap);
                }

            }
            m_FFTAlgParam.m_nOverlap = nOverlap;
        }

        /// <summary>
        /// 取得平均次数
        /// </summary>
        /// <returns>返回平均次数</returns>
        public int GetAverageCount()
        {
            return m_FFTAlgParam.m_nAverageCount;
        }
        /// <summary>
        /// 设置平均次数
        /// 同时指派给所有子算法
        /// </summary>
        /// <param name="averagecount">平均次数</param>
        public void SetAverageCount(int averageCount)
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                HPAlgorithm alg = Algorithms[i] as HPAlgorithm;
                if (alg != null)
                {
                    alg.SetAverageCount(averageCount);
                }

            }
            m_FFTAlgParam.m_nAverageCount = averageCount;
        }

        /// <summary>
        /// 是否做平均
        /// </summary>
        /// <returns></returns>
        public bool CalAverage()
        {
            return m_HPSel.m_bAverage;
        }
        /// <summary>
        /// 设置组的平均选项
        /// </summary>
        /// <param name="bCalAverage"></param>
        public void SetCalAverage(bool bCalAverage)
        {
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                HPAlgorithm algorithm = alg as HPAlgorithm;
                if (algorithm != null)
                {
                    algorithm.SetCalAverage(bCalAverage);
                }
            }
            m_HPSel.m_bAverage = bCalAverage;
        }

        /// <summary>
        /// 给算法指定信号头
        /// </summary>
        public void SetSignalHead()
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                HPAlgorithm alg = Algorithms[i] as HPAlgorithm;
                if (alg != null)
                {
                    alg.SetSignalHead();
                }
            }
        }

        //是否可以显示高级编程控件
        public override bool IsSupportEditMath()
        {
            return true;//支持
        }

        /// <summary>
        /// 高谱算法参数显示内容不同特有内容
        /// </summary>
        /// <returns></returns>
        public override string GetAlgParamDetail()
        {
            StringBuilder sbAlgConfig = new StringBuilder();
            string strValue = "";
            string strDesSignals = "";

            ObdeVio.ExtFun.AddParamValue(sbAlgConfig, ObdeVio.MultiLanguage.GetText(4100), GetMathShowGroupName(0));
            strValue = "";
            if (CalAverage())
            {
                strValue = ObdeVio.MultiLanguage.GetText(5264);
            }
            else
            {
                strValue = ObdeVio.MultiLanguage.GetText(5265);
            }
            ObdeVio.ExtFun.AddParamValue(sbAlgConfig, ObdeVio.MultiLanguage.GetText(173), strValue);
            // The text id is offset by the window enum value, e.g. enum value 2 reads text 5276,
            // so the text table order must follow the WIN_TYPE order.
            strValue = ObdeVio.MultiLanguage.GetText(5274 + (int)GetWindowType()); 
            ObdeVio.ExtFun.AddParamValue(sbAlgConfig, ObdeVio.MultiLanguage.GetText(5291), strValue);
            ObdeVio.ExtFun.AddParamValue(sbAlgConfig, ObdeVio.MultiLanguage.GetText(5281), GetAnalysisBlockSize().ToString());
            if (CalAverage())
            {
                ObdeVio.ExtFun.AddParamValue(sbAlgConfig, ObdeVio.MultiLanguage.GetText(5282), GetOverlap().ToString());
                ObdeVio.ExtFun.AddParamValue(sbAlgConfig, ObdeVio.MultiLanguage.GetText(5738), GetAverageCount().ToString());
            }
            if (this.Algorithms.Count > 0)
            {
                sbAlgConfig.Append(ObdeVio.MultiLanguage.GetText(4101));
                sbAlgConfig.Append( ":\r\n");
            }
            foreach (DHAlgorithm alg in this.Algorithms)
            {
                List<Signal> sigs = alg.SourceSignals;
                // Algorithms without a source or without outputs are left out of the listing.
                if (sigs == null || sigs.Count == 0)
                {
                    continue;
                }
                strValue = sigs[0].GetName();
                if (alg.DesSignals == null || alg.DesSignals.Count == 0)
                {
                    continue;
                }
                strDesSignals = "";
                // Joins output names with commas and no trailing comma, e.g. X, Y, Z gives
                // "X,Y,Z".
                for (int j = 0; j < alg.DesSignals.Count; j++)
                {
                    Signal sig = alg.DesSignals[j];
                    strDesSignals += sig.GetName();
                    if (j != alg.DesSignals.Count - 1)
                    {
                        strDesSignals += ",";
                    }
                }
                ObdeVio.ExtFun.AddParamValue(sbAlgConfig, strValue, strDesSignals);
            }
            sbAlgConfig.Append("\r\n");
            return sbAlgConfig.ToString();
        }
        /// <summary>
        /// 获取所有形成的输出信号的类型，用于显示链接线
        /// </summary>
        /// <returns></returns>
        protected override List<int> GetAllDesSignalID()
        {
            List<int> desSignalids = new List<int>();
            desSignalids.AddRange(FFTAlgorithm.SupportSignalType);
            return desSignalids;
        }

        /// <summary>
        /// 自动链接算法
        /// </summary>
        /// <param name="notlinkSignals"></param>
        /// <returns></returns>
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            List<Signal> returnSignals = new List<Signal>();
            Signal refSignal = GetRefSourceSignal();
            if (refSignal == null)
            {
                refSignal = notlinkSignals[0];
            }
            for (int i = 0; i < notlinkSignals.Count; i++)
            {             
                List<Signal> signal = AddHPAlgorithm(refSignal, notlinkSignals[i]);
                returnSignals.AddRange(signal);
            }
           
            return returnSignals;
        }

        
        /// <summary>
        /// Matches on source index 1, the non-reference slot, by serial number. It returns the
        /// outputs of the first match, or an empty list for null input or no match.
        /// </summary>
        public List<Signal> GetDesSignalBySource2(Signal _signal)
        {
            List<Signal> sigs = new List<Signal>();
            if (_signal == null)
            {
                return  sigs;
            }
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                List<Signal> sourceSignals = Algorithms[i].SourceSignals;
                if (sourceSignals.Count > 1 && sourceSignals[1].GetSerialNumber() == _signal.GetSerialNumber())
                {
                    sigs = Algorithms[i].DesSignals;
                    break;
                }
            }
            return sigs;
        }
        /// <summary>
        /// 获取组中的参考信号
        /// </summary>
        /// <returns></returns>
        public Signal GetRefSourceSignal()
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                if (Algorithms[i].SourceSignals.Count != 0)
                {
                    return Algorithms[i].SourceSignals[0];
                }
            }
            return m_RefSignal;
        }
        /// <summary>
        /// 判断有没有源信号存在（用于提示,存在一个源就需要提示）
        /// </summary>
        /// <returns></returns>
        internal bool IsExistSourceSignalEx(Signal signal)
        {
            if (signal == null)
            {
                return false;
            }
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                HPAlgorithm alg = base.Algorithms[i] as HPAlgorithm;
                if (alg == null)
                {
                    continue;
                }
                if (alg.SourceSignals.Count <= 1)
                {
                    continue;
                }
                //至少有这个源信号就返回存在
                if (alg.SourceSignals[1].GetSerialNumber() == signal.GetSerialNumber())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 给定两个信号，创建算法
        /// </summary>
        /// <param name="refSignal">源信号1,  参考信号</param>
        /// <param name="sourcesignal">源信号2,  求功率谱目标</param>
        /// <returns>返回此次操作的算法输出的信号</returns>
        public List<Signal> AddHPAlgorithm(Signal refSignal, Signal sourcesignal)
        {
            List<Signal> signals;

            //替换掉当前的参考信号
            SetRefSignal(refSignal);

            //创建算法
            HPAlgorithm HPAlg;
            HPAlg = this.CreateHPAlogrithm();
            signals = HPAlg.LinkSignal(refSignal, sourcesignal);
            UpdateGroup();

            return signals;
        }

        /// <summary>
        /// 为HPGroup设置参考信号
        /// </summary>
        /// <param name="refsignal"></param>
        protected void SetRefSignal(Signal refSignal)
        {
            RemoveDelSignalEvent(m_RefSignal);
            m_RefSignal = refSignal;
            AddDelSiganlEvent(refSignal);

            if(refSignal != null)
            {
                m_RefSignalType = refSignal.GetSignalType();
                m_RefSignalSerial = refSignal.GetSerialNumber();
            }
        }
        /// <summary>
        /// 如果目标信号被删除的处理
        /// </summary>
        /// <param name="signal"></param>
        private void RemoveDelSignalEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            }
        }
        /// <summary>
        /// 事件处理
        /// </summary>
        /// <param name="signal"></param>
        private void AddDelSiganlEvent(Signal signal)
        {
            // Unsubscribing first keeps repeated calls for the same signal from adding the handler
            // twice, which would otherwise fire it more than once.
            if (signal != null)
            {
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(signal_EventDelSignal);
                signal.EventDelSignal += new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            }
        }

        /// <summary>
        /// Deleting the reference drops the live signal; the serial and type remain because
        /// SetRefSignal skips them for null.
        /// </summary>
        void signal_EventDelSignal(object sender, SignalEventArgs e)
        {
            SetRefSignal(null);
        }

        /// <summary>
        /// 删除高精度功率谱里的电算法
        /// </summary>
        /// <param name="Alg"></param>
        public void DelAlg(DHAlgorithm Alg)
        {
            if (Alg == null)
            {
                return;
            }
            DeleteAlgorithm(Alg);
            UpdateGroup();
        }

        /// <summary>
        /// sourcesignal must be non-null, since its serial is read for each candidate. Returns the
        /// first HPAlgorithm whose index-1 source has the same serial, or null.
        /// </summary>
        public HPAlgorithm FindHPAlg(Signal sourcesignal)
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                HPAlgorithm alg = Algorithms[i] as HPAlgorithm;
                if (alg == null)
                {
                    continue;
                }
                if (alg.SourceSignals.Count <= 1)
                {
                    continue;
                }
                if (alg.SourceSignals[1].GetSerialNumber() != sourcesignal.GetSerialNumber())
                {
                    continue;
                }
                return alg;
            }
            return null;
        }



        /// <summary>
        /// 改变参考通道（功率谱只有当参考信号变化时才改变像应的源信号）
        /// </summary>
        /// <param name="_signal"></param>
        public void ChangeRefSignal(Signal _signal)
        {
            SetRefSignal(_signal);
            for (int i = 0; i < Algorithms.Count; i++)
            {
                HPAlgorithm alg = Algorithms[i] as HPAlgorithm;
                if (alg != null)
                {
                    alg.ChangeRefSourceSignal(_signal);
                }
            }
            UpdateGroup();
        }


        /// <summary>
        /// After base pruning, drops the reference if no output of sourceGroup has its serial.
        /// GetRefSourceSignal still prefers any remaining algorithm's first source over the cleared
        /// field.
        /// </summary>
        protected override void DelAlgorithmNotFromSourceGroup(Group sourceGroup)
        {
            base.DelAlgorithmNotFromSourceGroup(sourceGroup);
            List<Signal> sigs = sourceGroup.GetAllDesSignals();
            Signal refSignal = GetRefSourceSignal();
            if (refSignal != null)
            {
                if (!sigs.Exists(F => F.GetSerialNumber() == refSignal.GetSerialNumber()))
                {
                    SetRefSignal(null);
                }
            }
        }
    }
}
