/*
 * Builds and manages shaft-power in-phase algorithms. Each algorithm pairs one source signal with
 * a reference pulse signal that the group shares. The group keeps the reference both as a live
 * Signal and as its serial string, and only the serial is written to and read from XML. After
 * loading or cloning, the Replace/Repalce methods look the Signal up again from that serial, or
 * take it from an existing algorithm. The group also subscribes to the reference signal's delete
 * event, so deleting that signal clears the group's reference while keeping the serial.
 */
using System;
using System.Collections.Generic;
using System.Xml;
namespace Algorithm
{
    /// <summary>
    /// 轴功率同相分量计算组
    /// </summary>
    public class ShaftPowerDivGroup : Group
    {
        #region 构造函数

        /// <summary>
        /// 轴功率同相分量组类型
        /// </summary>
        private const int ShaftPowerDivGroupType = 42;

        /// <summary>
        /// The group type set here, 42, is the only value CreateDHAlgorithm accepts when asked to
        /// build an algorithm.
        /// </summary>
        public ShaftPowerDivGroup()
            : base()
        {
            m_GroupType = ShaftPowerDivGroupType;
            m_GroupName = "ShaftPowerDiv";
        }

        /// <summary>
        /// 创建算法
        /// </summary>
        /// <param name="type">算法类型</param>
        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            //根据类型生成算法
            if (type == ShaftPowerDivGroupType)
            {
                // Only the group's own type produces an algorithm; any other type falls through
                // and returns null.
                return CreateShaftPowerAlgorithm();
            }
            return null;
        }

        /// <summary>
        /// 创建轴功率算法
        /// </summary>
        /// <returns>轴功率同相分量算法</returns>
        public ShaftPowerDivAlgorithm CreateShaftPowerAlgorithm()
        {
            // The group initialises the new algorithm and adds it to itself before returning it,
            // so a caller never holds an algorithm that is detached from the group.
            ShaftPowerDivAlgorithm algorithm = new ShaftPowerDivAlgorithm();
            this.InitialAlgorithm(algorithm);
            this.AddAlgorithm(algorithm);
            return algorithm;
        }

        #endregion

        #region 加载与保存

        /// <summary>
        /// LoadGroup and SaveGroup use this same XML key, so the saved serial round-trips.
        /// </summary>
        protected const string XML_REFSERIAL = "RefSignalSerial";
        /// <summary>
        /// 加载算法组
        /// </summary>
        /// <param name="node">xml配置文件</param>
        /// <param name="m_strAnalysisDir">工作目录</param>
        /// <param name="bNew">是否新创建的</param>
        /// <param name="bOnLine">是否在线</param>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            //转速脉冲
            ObdeVio.ExtFun.GetValue(node, XML_REFSERIAL, ref m_RefPulseSignalSerial);
            // Loading sets only the serial; m_RefPulseSignal stays unset until one of the
            // Replace/Repalce methods resolves the serial into a Signal.
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        /// <summary>
        /// 保存算法组
        /// </summary>
        /// <param name="node">xml配置文件</param>
        public override void SaveGroup(XmlElement node)
        {
            // The serial string is written, not the signal, and it is empty when no reference has
            // ever been set.
            ObdeVio.ExtFun.AddChild(node, XML_REFSERIAL,m_RefPulseSignalSerial);
            base.SaveGroup(node);
        }

        #endregion

        #region 拷贝和信号修改

        /// <summary>
        /// 拷贝
        /// </summary>
        /// <param name="cloneParentAnalysis"></param>
        /// <param name="passparam"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        /// <returns></returns>
        public override Group Clone(Analysis cloneParentAnalysis,PassParam passparam,
            string strDirectory, bool bNew)
        {
            // The clone's reference serial is copied here, but its Signal object is not; a later
            // Replace call must resolve it against the cloned signals.
            Group basegroup = base.Clone(cloneParentAnalysis,passparam,strDirectory,bNew);
            ShaftPowerDivGroup shaftgroup = basegroup as ShaftPowerDivGroup;
            shaftgroup.m_RefPulseSignalSerial = this.m_RefPulseSignalSerial;
            return shaftgroup;
        }

        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            base.ReplaceSourceSignalAfterClone(dictionary);
            // The reference is replaced only when the stored serial maps to a signal in the
            // dictionary; otherwise the previous reference stays.
            if (!String.IsNullOrEmpty(m_RefPulseSignalSerial) && dictionary.ContainsKey(m_RefPulseSignalSerial))
            {
                SetRefSignal(dictionary[m_RefPulseSignalSerial]);
            }
        }

        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals,
            ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
            // No lookup happens here; the current reference is applied again, which re-registers
            // the delete handler and refreshes the serial from it.
            SetRefSignal(m_RefPulseSignal);
        }

        public override void RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            base.RepalceSourceSignalAfterOpenRun(ifind);
            if (!String.IsNullOrEmpty(m_RefPulseSignalSerial))
            {
                // The stored serial is looked up as a RENNELIA signal; a null result clears the group
                // reference but leaves the serial unchanged.
                Signal signal = ifind.FindSignal(OtherSignalType.RENNELIA, m_RefPulseSignalSerial);
                SetRefSignal(signal);
            }

            // An algorithm's own reference overrides the one found by serial: the first algorithm
            // with a non-null reference wins, and a null result leaves the serial lookup in place.
            if (Algorithms.Count > 0)
            {
                Signal signal = null;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    var algorithm = Algorithms[i] as ShaftPowerDivAlgorithm;
                    signal = algorithm.GetRefSignal();
                    if (signal != null)
                        break;
                }
                if (signal != null)
                {
                    SetRefSignal(signal);
                }
            }
        }

        public override void RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            if (!String.IsNullOrEmpty(m_RefPulseSignalSerial))
            {
                // Same resolution as after opening a run, but the lookup also receives the source
                // and destination time analyses.
                Signal signal = Signal.FindSignal(OtherSignalType.RENNELIA, m_RefPulseSignalSerial, iFind, sourceTimeAnalysis, desTimeAnalysis);
                SetRefSignal(signal);
            }

            if (Algorithms.Count > 0)
            {
                Signal signal = null;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    var algorithm = Algorithms[i] as ShaftPowerDivAlgorithm;
                    signal = algorithm.GetRefSignal();
                    if (signal != null)
                        break;
                }
                if (signal != null)
                {
                    SetRefSignal(signal);
                }
            }
        }

        /// <summary>
        /// Can be null while m_RefPulseSignalSerial still holds the serial of the last signal set.
        /// </summary>
        private Signal m_RefPulseSignal;
        private string m_RefPulseSignalSerial = "";

        /// <summary>
        /// 设置键相信号
        /// </summary>
        /// <param name="refSignal">键相信号</param>
        protected void SetRefSignal(Signal refSignal)
        {
            // The handler is unsubscribed from the old signal before the replacement, so a signal
            // that is no longer the reference cannot clear this group. Passing null keeps the old
            // serial: after SetRefSignal(A) and then SetRefSignal(null), the serial is still A's,
            // so a later open can find A again.
            if (m_RefPulseSignal != null) RemoveDelSignalEvent(m_RefPulseSignal);
            m_RefPulseSignal = refSignal;
            AddDelSiganlEvent(refSignal);
            if (refSignal != null)
            {
                m_RefPulseSignalSerial = refSignal.GetSerialNumber();
            }
        }

        /// <summary>
        /// 注册信号删除事件
        /// </summary>
        /// <param name="signal">键相</param>
        private void AddDelSiganlEvent(Signal signal)
        {
            if (signal != null)
            {
                // Removing the handler before adding it stops a second subscription when the same
                // signal is set twice, so each deletion calls the handler once.
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(signal_EventDelSignal);
                signal.EventDelSignal += new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            }
        }

        /// <summary>
        /// 信号删除要取消注册事件
        /// </summary>
        /// <param name="signal">键相</param>
        private void RemoveDelSignalEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            }
        }

        private void signal_EventDelSignal(object sender, SignalEventArgs e)
        {
            // Clears the live reference and unsubscribes; the serial is kept.
            SetRefSignal(null);
        }

        /// <summary>
        /// 获取键相信号
        /// </summary>
        /// <returns></returns>
        public Signal GetRefSignal()
        {
            Signal signal = null;
            // Only the first ShaftPowerDivAlgorithm is consulted, because the loop breaks even
            // when that algorithm's reference is null; in that case the group's own field is
            // returned.
            foreach (var algorithm in Algorithms)
            {
                if (algorithm is ShaftPowerDivAlgorithm)
                {
                    ShaftPowerDivAlgorithm shaftalgorithm = algorithm as ShaftPowerDivAlgorithm;
                    signal = shaftalgorithm.GetRefSignal();
                    break;
                }
            }
            if (signal == null)
            {
                signal = m_RefPulseSignal;
            }
            return signal;
        }

        /// <summary>
        /// 删除键相
        /// </summary>
        /// <param name="signal">键相信号</param>
        public void DelPulseSignal(Signal signal)
        {
            // Each algorithm drops the pulse signal. Algorithms left with no source signals are
            // then removed from the group.
            foreach (var algorithm in Algorithms)
            {
                if (algorithm is ShaftPowerDivAlgorithm)
                {
                    var shaftalgorithm = algorithm as ShaftPowerDivAlgorithm;
                    shaftalgorithm.DelPulseSignal(signal);
                }
            }
            //销毁掉没有源信号的算法
            this.m_Algorithms.RemoveAll(F => F.SourceSignals.Count == 0);
        }

        /// <summary>
        /// 添加同相轴功率
        /// </summary>
        /// <param name="refSignal">键相信号</param>
        /// <param name="sourcesignal">原始信号</param>
        public List<Signal> AddShaftPowerAlgorithm(Signal refSignal, Signal sourcesignal)
        {
            // The group reference is set before the algorithm is created, so GetRefSignal works
            // even before LinkSignal finishes. The signals that LinkSignal produces are returned
            // to the caller.
            SetRefSignal(refSignal);
            var algorithm = CreateShaftPowerAlgorithm();
            return algorithm.LinkSignal(sourcesignal, refSignal);
        }

        /// <summary>
        /// 更改键相信号
        /// </summary>
        /// <param name="newSignal">键相信号</param>
        public void ChangeRefPulseSignal(Signal newSignal)
        {
            SetRefSignal(newSignal); //防止没有Algorithm的情况
            // After every algorithm has switched to the new reference, any algorithm whose source
            // list became empty is removed.
            foreach (var algorithm in Algorithms)
            {
                if (algorithm is ShaftPowerDivAlgorithm)
                {
                    var shaftalgorithm = algorithm as ShaftPowerDivAlgorithm;
                    shaftalgorithm.ChangeRefPulseSignal(newSignal);
                }
            }
            //销毁掉没有源信号的算法
            this.m_Algorithms.RemoveAll(F => F.SourceSignals.Count == 0);    
        }
        #endregion

        #region 编辑算法
        /// <summary>
        /// 比较两个算法组是否一样
        /// </summary>
        /// <param name="group">比较组</param>
        /// <returns>是否一样</returns>
        public override bool IsSameParamGroup(Group group)
        {
            // Apart from the base check, only the group's type is compared; the reference signals
            // are not.
            if (base.IsSameParamGroup(group) == false)
                return false;

            ShaftPowerDivGroup shaftGroup = group as ShaftPowerDivGroup;
            if (shaftGroup == null)
                return false;

            return true;
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }
        #endregion

        #region 自动关联数学计算
        protected override List<int> GetAllDesSignalID()
        {
            List<int> ids = new List<int>();

            // The destination IDs are exactly the types that ShaftPowerDivAlgorithm supports.
            ids.AddRange(ShaftPowerDivAlgorithm.SupportSignalType);

            return ids;
        }

        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            List<Signal> NewSignals = new List<Signal>();

            // Without a reference, no algorithm is created and an empty list is returned.
            Signal refSignal = GetRefSignal();
            if (refSignal == null)
                return NewSignals;
            // One algorithm is created per unlinked signal, and each is linked to the same
            // reference. For example, three unlinked signals give three new algorithms, and their
            // output signals are gathered together.
            for (int i = 0;i<notlinkSignals.Count;i++)
            {
                var algorithm = CreateShaftPowerAlgorithm();
                if (algorithm != null)
                {
                    List<Signal> signals = algorithm.LinkSignal(notlinkSignals[i], refSignal);
                    NewSignals.AddRange(signals);
                }
            }

            return NewSignals;
        }

        protected override void DelAlgorithmNotFromSourceGroup(Group sourceGroup)
        {
            // The destination signals of the source group are the set that the non-pulse sources
            // here must match by serial.
            List<Signal> SourceSignals = sourceGroup.GetAllDesSignals();

            List<DHAlgorithm> DelAlgorithms = new List<DHAlgorithm>();

            for (int j = 0; j < Algorithms.Count; j++)
            {
                // An algorithm is expected to have exactly two sources, the source signal and the
                // pulse; any other count is deleted.
                if (Algorithms[j].SourceSignals.Count != 2)
                {
                    DelAlgorithms.Add(Algorithms[j]);
                    continue;
                }
                //非键相的源信号都要存在于源组中
                bool delflag = false;
                for (int i = 0; i < Algorithms[j].SourceSignals.Count; i++)
                {
                    Signal source = Algorithms[j].SourceSignals[i];
                    // Sources of type 键相 are skipped, so only the non-pulse source has to exist in
                    // the source group.
                    if (source.GetSignalType() == EquimentSignalType.键相)
                        continue;
                    string serial = source.GetSerialNumber();
                    if (!SourceSignals.Exists(F => F.GetSerialNumber() == serial))
                    {
                        delflag = true;
                        break;
                    }
                }
                if (delflag)
                {
                    DelAlgorithms.Add(Algorithms[j]);
                }
            }

            // Deletion waits until the scan ends, so that Algorithms is not changed while it is
            // being indexed.
            for (int i = 0; i < DelAlgorithms.Count; i++)
            {
                this.DeleteAlgorithm(DelAlgorithms[i]);
            }
        }
        #endregion
    }
}
