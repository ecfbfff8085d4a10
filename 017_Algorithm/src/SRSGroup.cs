/*
 * Keeps one shared set of shock-response-spectrum parameters for a group of SRS algorithms and
 * keeps every SRSAlgorithm in the group in step with it. Setters first write the group's SRSParam
 * and then walk m_Algorithms, passing the same value to each member that is an SRSAlgorithm; other
 * algorithm types are skipped. New algorithms come from CreateSrsAlgorithm, which gives each one
 * its own clone of the current parameters, so later changes reach them only through these
 * forwarding setters. The trigger signal is tracked through its delete event. After cloning or
 * opening a run, the trigger is looked up again by its stored serial. Parameters are saved and
 * loaded together with the base group XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using ObdeVio;
namespace Algorithm
{
    /// <summary>
    /// 冲击响应谱衍生算法组
    /// </summary>
    public class SRSGroup : Group
    {

        /// <summary>
        /// 冲击响应谱衍生算法参数
        /// </summary>
        public SRSParam m_AlgParam = new SRSParam();        //参数
        /// <summary>
        /// When non-null, each new SRSGroup starts from a clone of this shared parameter set
        /// instead of the defaults built for m_AlgParam. Being static, it is the same object for
        /// all groups.
        /// </summary>
        public static SRSParam m_StaticParam;      //对计算的算法参数

        /// <summary>
        /// 构造函数
        /// </summary>
        public SRSGroup()
            : base()
        {
            // The group name comes from the multilingual text table, so it follows the UI language
            // in use at construction time.
            m_GroupName = ObdeVio.MultiLanguage.GetText(5394);
            m_GroupType = GROUP_TYPE.SRS_GROUP;

            // Cloning leaves the static template untouched, so edits to this group's parameters do
            // not leak into groups created later.
            if (SRSGroup.m_StaticParam != null)
            {
                m_AlgParam = SRSGroup.m_StaticParam.Clone();
            }
        }

        /// <summary>
        /// 拷贝
        /// </summary>
        /// <returns></returns>
        public override Group Clone(Analysis cloneParentAnalysis,PassParam passparam,string strDirectory, bool bNew)
        {
            // The base clone is cast back to SRSGroup. If the base yields any other type, the cast
            // gives null and that null is returned unchanged.
            SRSGroup group = base.Clone(cloneParentAnalysis,passparam,strDirectory, bNew) as SRSGroup;
            if (group != null)
            {
                // The parameters are deep-copied so the clone and the original can be edited
                // independently.
                group.m_AlgParam = m_AlgParam.Clone();
            }
            return group;
        }

        /// <summary>
        /// 根据算法类型创建算法
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm alg = null;

            // Only the SRS algorithm type is handled; any other type code returns null and creates
            // nothing.
            switch (t)
            {
                case DHALGORITHM_TYPE.SRS_ALGORITHM:
                    {
                        alg = CreateSrsAlgorithm();
                    }
                    break;
                default:
                    alg = null;
                    break;
            }

            return alg;
        }

        /// <summary>
        /// 建立及初始化一个SRS算法，并加入链表列表中
        /// </summary>
        /// <returns></returns>
        public SRSAlgorithm CreateSrsAlgorithm()
        {
            SRSAlgorithm alg = null;
            // The config flag picks the subclass. Both branches otherwise do the same steps: clone
            // the parameters, initialise through the group, then register in the algorithm list.
            if (SrsConfigHelper.IsSrsCalSelectData)
            {
                alg = new SelectDataSrsAlgorithm();
                // Each algorithm gets a private copy, so a later change to m_AlgParam alone does
                // not affect it; the Set* methods below push changes explicitly.
                alg.m_AlgParam = this.m_AlgParam.Clone();
                this.InitialAlgorithm(alg);
                AddAlgorithm(alg);
            }
            else
            {
                alg = new SRSAlgorithm();
                alg.m_AlgParam = this.m_AlgParam.Clone();
                this.InitialAlgorithm(alg);
                AddAlgorithm(alg);
            }

            return alg;
        }

        /// <summary>
        /// 根据Signal删除算法
        /// </summary>
        /// <param name="_signal"></param>
        public void DelAlgBySignal(Signal _signal)
        {
            if (_signal == null)
            {
                return;
            }

            // The list is walked from the end so that DeleteAlgorithm removing index ii cannot
            // shift entries not yet visited. For example, with 3 algorithms, deleting index 2
            // leaves indices 0 and 1 in place.
            int ii;
            //此for循环做一个删除特定signal的算法。
            for (ii = m_Algorithms.Count - 1; ii >= 0; --ii)
            {
                bool bdelSignalSelf = false;
                //冲击响应谱不是自相关函数，只删除输入信号
                foreach (Signal s in m_Algorithms[ii].SourceSignals)
                {
                    // Signals are matched by serial number rather than by reference, so a
                    // different Signal object with the same serial also counts as a match.
                    if (s.GetSerialNumber() == _signal.GetSerialNumber())
                    {
                        bdelSignalSelf = true;
                        break;
                    }
                }
                //如果有符合条件的，则删除对应的算法。
                if (bdelSignalSelf)
                {
                    this.DeleteAlgorithm(m_Algorithms[ii]);
                }
            }
            // UpdateGroup runs once after the whole pass, even when nothing was deleted.
            UpdateGroup();
        }
        /// <summary>
        /// 获取加速度谱时长
        /// </summary>
        /// <returns></returns>
        public int GetAnalysisBlockSize()
        {
            // The stored block size is returned as is, with no check against the frequency
            // boundaries.
            return m_AlgParam.m_nAnalysisBlockSize;
        }

        /**********************************************************************
         * 函数名称：SetSrsParam()
         * 功能：    设置参数m_Param的值为cgValue,并进行一系列更新。
         * 参数：    m_Param，更改的参数名
         *           cgValue，修改的值                 
         * 返回值：  无
         **********************************************************************/
        public void SetSrsParam(CgSrsParam m_Param, float cgValue)
        {
            switch (m_Param)
            {
                // The octave value is stored unchanged; per the comment it is the reciprocal of
                // the band spacing, e.g. 3 gives 1/3-octave spacing.
                case CgSrsParam.Octave://倍频程间隔为1/cgValue
                    m_AlgParam.Octave = cgValue;
                    break;

                case CgSrsParam.LowBoundary://频程下界不能为0
                    // A lower bound of 0 is replaced with 0.9 before it is stored. Because cgValue
                    // itself is rewritten, the algorithms below also receive 0.9.
                    if (cgValue == 0)
                        cgValue = 0.9f;
                    m_AlgParam.LowBoundary = cgValue;
                    break;

                case CgSrsParam.HighBoundary:
                    m_AlgParam.HighBoundary = cgValue;
                    break;
                // Damping ratio and blow-up factor are kept as reciprocals: BlowUp = 1 / (2 *
                // DampRatio), so 0.05 gives 10. A value of 0 yields positive infinity under float
                // division rather than an exception.
                case CgSrsParam.DampRatio:
                    m_AlgParam.DampRatio = cgValue;
                    m_AlgParam.BlowUp = 1.0f / (2.0f * cgValue);
                    break;

                // Nothing is stored for the reference frequency, yet the recalculation and
                // forwarding below still run with this value.
                case CgSrsParam.RefFrequency:
                    break;

                // This is the inverse of the damping case: a BlowUp of 10 sets DampRatio to 1 / 20
                // = 0.05.
                case CgSrsParam.BlowUp:
                    m_AlgParam.BlowUp = cgValue;
                    m_AlgParam.DampRatio = 1.0f / (2.0f * cgValue);
                    break;

                default:
                    break;
            }
            // The derived counts are recomputed after every change, whichever parameter was set,
            // so they match the current boundaries and spacing.
            m_AlgParam.CalSRSMaxMinDataCount();

            // Only the parameter name and the possibly adjusted value are forwarded. The derived
            // DampRatio or BlowUp partner value is not passed separately.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SRSAlgorithm alg = m_Algorithms[i] as SRSAlgorithm;
                if (alg == null)
                {
                    continue;
                }
                alg.SetCgSrsParam(m_Param, cgValue);
            }
        }
        /// <summary>
        /// 获取倍频程间隔
        /// </summary>
        /// <returns></returns>
        public float GetOctave()
        {
            return m_AlgParam.Octave;
        }
        /// <summary>
        /// 获取下边界频率
        /// </summary>
        /// <returns></returns>
        public float GetLowBoundary()
        {
            return m_AlgParam.LowBoundary;
        }
        /// <summary>
        /// 获取上边界频率
        /// </summary>
        /// <returns></returns>
        public float GetHighBoundary()
        {
            return m_AlgParam.HighBoundary;
        }
        /// <summary>
        /// 获取阻尼比
        /// </summary>
        /// <returns></returns>
        public float GetDampRatio()
        {
            return m_AlgParam.DampRatio;
        }

        /// <summary>
        /// 返回值和爆破系数
        /// </summary>
        /// <returns></returns>
        public float GetBlowUp()
        {
            return m_AlgParam.BlowUp;
        }
        /// <summary>
        /// 是否启用爆破值
        /// </summary>
        /// <returns></returns>
        public int IsBlowUpSelect()
        {
            return m_AlgParam.IsBlowUpSelect;
        }
        /// <summary>
        /// 设置爆破启动
        /// </summary>
        /// <param name="bSelect"></param>
        public void SetBlowUpSelect(int bSelect)
        {
            m_AlgParam.IsBlowUpSelect = bSelect;
        }

        /// <summary>
        /// 获取加窗类型
        /// </summary>
        /// <returns></returns>
        public WIN_TYPE GetWindowType()
        {
            return m_AlgParam.m_WindowParam.m_nWinType;
        }

        /// <summary>
        /// 设置加窗类型
        /// </summary>
        /// <param name="type"></param>
        public void SetWindowType(WIN_TYPE type)
        {
            // The window type is set on the group's window parameters first and then on each SRS
            // algorithm.
            m_AlgParam.m_WindowParam.m_nWinType = type;

            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SRSAlgorithm alg = m_Algorithms[i] as SRSAlgorithm;
                if (alg == null)
                {
                    continue;
                }
                alg.SetWinType(type);
            }
        }

        /// <summary>
        /// 是否是冲击谱
        /// </summary>
        /// <returns></returns>
        public bool IsSRS()
        {
            return m_AlgParam.m_pSRS;
        }

        /// <summary>
        /// 是否是正冲击依赖谱
        /// </summary>
        /// <returns></returns>
        public bool IsPSR()
        {
            return m_AlgParam.m_pPSR;
        }

        /// <summary>
        /// 是否是负冲击依赖谱
        /// </summary>
        /// <returns></returns>
        public bool IsNSR()
        {
            return m_AlgParam.m_pNSR;
        }

        /// <summary>
        /// 是否是最大冲击依赖谱
        /// </summary>
        /// <returns></returns>
        public bool IsMSR()
        {
            return m_AlgParam.m_pMSR;
        }
        /// <summary>
        /// 是否是残余冲击依赖谱
        /// </summary>
        /// <returns></returns>
        public bool IsRSR()
        {
            return m_AlgParam.m_pRSR;
        }

        /// <summary>
        /// 设置冲击响应谱的类型
        /// </summary>
        /// <param name="bl"></param>
        /// <param name="m_Type"></param>
        public void SetInfor(bool bl, int m_Type)
        {
            switch (m_Type)
            {
                case SRS_TYPE.SRS_PSRS:
                    m_AlgParam.m_pSRS = bl;
                    break;
                case SRS_TYPE.SRS_NSRS://负SRS
                    m_AlgParam.m_pPSR = bl;
                    break;
                case SRS_TYPE.SRS_MSR:
                    m_AlgParam.m_pNSR = bl;
                    break;
                case SRS_TYPE.SRS_RSR:
                    m_AlgParam.m_pMSR = bl;
                    break;
                case SRS_TYPE.SRS_PSR:
                    m_AlgParam.m_pRSR = bl;
                    break;
                default:
                    break;
            }
            // Whichever flag was set, every SRS algorithm receives the same flag and type code
            // through SetSignalStatus. The group is then refreshed through UpdateGroup.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SRSAlgorithm alg = m_Algorithms[i] as SRSAlgorithm;
                if (alg == null)
                {
                    continue;
                }
                alg.SetSignalStatus(bl, m_Type);
            }
            UpdateGroup();
        }

        /// <summary>
        /// 获取触发标志
        /// </summary>
        /// <returns></returns>
        public float GetTrigLevel()
        {
            return m_AlgParam.m_TrigLevel;
        }

        /// <summary>
        /// 设置触发电平
        /// </summary>
        /// <param name="trigLevel"></param>
        public void SetTrigLevel(float trigLevel)
        {
            // The value is stored on the group first and then pushed to each SRSAlgorithm,
            // skipping members of other types.
            m_AlgParam.m_TrigLevel = trigLevel;
            for(int i = 0;i < m_Algorithms.Count;i++)
            {
                SRSAlgorithm tmp =  m_Algorithms[i] as SRSAlgorithm;
                if(tmp == null)
                {
                    continue;
                }
                tmp.SetTrigLevel(trigLevel);
            }
        }


        /// <summary>
        /// 获取触发信号
        /// </summary>
        /// <returns></returns>
        public Signal GetTrigSignal()
        {
            return m_AlgParam.m_TrigSignal;
        }

        /// <summary>
        /// 设置触发信号
        /// </summary>
        /// <param name="signal"></param>
        public void SetTrigSignal(Signal signal)
        {
            // The handler is removed from the old trigger before it is added to the new one, so
            // deleting the previous signal can no longer clear the new trigger. Null is accepted
            // because both helpers ignore it.
            RemoveDelSignalEvent(m_AlgParam.m_TrigSignal);
            AddDelSiganlEvent(signal);
            m_AlgParam.SetTrigSignal(signal);

            for(int i = 0;i < m_Algorithms.Count;i++)
            {
                SRSAlgorithm tmp = m_Algorithms[i] as SRSAlgorithm;
                if (tmp == null)
                {
                    continue;
                }
                tmp.SetTrigSignal(signal);
            }
        }

        /// <summary>
        /// 添加删除信号事件
        /// </summary>
        /// <param name="signal"></param>
        private void AddDelSiganlEvent(Signal signal)
        {
            if (signal != null)
            {
                // When the trigger signal is deleted, this handler clears the trigger on the group
                // and on all its algorithms.
                signal.EventDelSignal += new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            }
        }
        /// <summary>
        /// 移出删除信号事件。
        /// </summary>
        /// <param name="signal"></param>
        private void RemoveDelSignalEvent(Signal signal)
        {
            if (signal != null)
            {
                // Removal with a new delegate instance works because delegates compare equal when
                // their target and method match.
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            }
        }
        void signal_EventDelSignal(object sender, SignalEventArgs e)
        {
            // The handler goes through SetTrigSignal so it is unsubscribed from the deleted signal
            // and every algorithm loses its trigger too.
            SetTrigSignal(null);
        }

        /// <summary>
        /// 设置触发延迟点数
        /// </summary>
        /// <param name="delayCount"></param>
        public void SetDelayCount(int delayCount)
        {
            // The delay count is stored in points, as given, and forwarded to each SRS algorithm.
            m_AlgParam.m_DelayCount = delayCount;
            for(int i = 0;i < m_Algorithms.Count;i++)
            {
                SRSAlgorithm tmp = m_Algorithms[i] as SRSAlgorithm;
                if(tmp == null)
                {
                    continue ;
                }
                tmp.SetDelayCount(delayCount);
            }
        }

        /// <summary>
        /// 获取触发延迟点数
        /// </summary>
        /// <returns></returns>
        public int GetDelayCount()
        {
            return m_AlgParam.m_DelayCount;
        }

        /// <summary>
        /// 获取计算类型
        /// </summary>
        /// <returns></returns>
        public int GetCalType()
        {
            return m_AlgParam.m_CalType;
        }

        /// <summary>
        /// 设置计算类型
        /// </summary>
        /// <param name="calType"></param>
        public void SetCalType(int calType)
        {
            // The calculation type is an integer code that is stored and forwarded unchanged.
            m_AlgParam.m_CalType = calType;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                SRSAlgorithm tmp = m_Algorithms[i] as SRSAlgorithm;
                if (tmp == null)
                {
                    continue;
                }
                tmp.SetCalType(calType);
            }
        }
        /// <summary>
        /// 保存组对象
        /// </summary>
        /// <param name="node"></param>
        public override void SaveGroup(XmlElement node)
        {
            // Parameters are written to the same node before the base group data. LoadGroup reads
            // them back in the same order.
            m_AlgParam.SaveGroupEx(node);
            base.SaveGroup(node);
        }

        /// <summary>
        /// 读取组对象
        /// </summary>
        /// <param name="node"></param>
        /// <param name="m_strAnalysisDir"></param>
        /// <param name="bNew"></param>
        /// <param name="bOnLine"></param>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // Parameters are read before base.LoadGroup runs, so they are already in place during
            // the base load.
            m_AlgParam.ReadGroupEx(node);
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }


        /// <summary>
        /// BUG:0015946: 通用平台，对智能光谱的算法修改之后，
        /// 点击捕获时，智能光谱有触发的信号，但是捕获结算结果后
        /// 智能光谱触发信号的序列号丢失了。
        /// (解决办法：信号Signal需在通过RepalceSource
        /// 后修改算法对应的信号)
        /// </summary>
        /// <param name="dictionary"></param>
        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            // The base call replaces the source signals first. The trigger signal is then swapped
            // separately because it is held in m_AlgParam.
            base.ReplaceSourceSignalAfterClone(dictionary);
            // If no serial is stored, or the dictionary has no entry for it, the current trigger
            // and its event subscription are left as they are.
            if (!string.IsNullOrEmpty(m_AlgParam.m_TrigSignalSerial) &&
                dictionary.ContainsKey(m_AlgParam.m_TrigSignalSerial))
            {
                // The handler is unsubscribed from the old trigger before the switch, so its
                // deletion no longer affects this group, and is then subscribed to the
                // replacement.
                RemoveDelSignalEvent(m_AlgParam.m_TrigSignal);
                Signal replacesignal = dictionary[m_AlgParam.m_TrigSignalSerial];
                m_AlgParam.SetTrigSignal(replacesignal);
                AddDelSiganlEvent(replacesignal);
            }
        }

        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
            // The current trigger signal is passed back through SetTrigSignal after the base
            // replacement. Unlike the sibling overrides, this one does no lookup by serial and no
            // event rewiring.
            m_AlgParam.SetTrigSignal(m_AlgParam.m_TrigSignal);
        }

        public override void RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            base.RepalceSourceSignalAfterOpenRun(ifind);
            // The trigger is looked up again by its stored type and serial through the supplied
            // finder. When no serial is stored, the trigger stays untouched.
            if (!string.IsNullOrEmpty(m_AlgParam.m_TrigSignalSerial))
            {
                RemoveDelSignalEvent(m_AlgParam.m_TrigSignal);
                Signal trigsignal = ifind.FindSignal(m_AlgParam.m_TrigSignalType, m_AlgParam.m_TrigSignalSerial);
                m_AlgParam.SetTrigSignal(trigsignal);
                // If the finder returns null, null is stored as the trigger and AddDelSiganlEvent
                // subscribes to nothing.
                AddDelSiganlEvent(trigsignal);
            }
        }

        public override void RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            if (!string.IsNullOrEmpty(m_AlgParam.m_TrigSignalSerial))
            {
                RemoveDelSignalEvent(m_AlgParam.m_TrigSignal);
                // The steps match the open-run case, but the static Signal.FindSignal also
                // receives the source and destination time-analysis queries.
                Signal trigsignal = Signal.FindSignal(m_AlgParam.m_TrigSignalType, m_AlgParam.m_TrigSignalSerial, iFind, sourceTimeAnalysis, desTimeAnalysis);
                m_AlgParam.SetTrigSignal(trigsignal);
                AddDelSiganlEvent(trigsignal);
            }
        }
        /// <summary>
        /// 判断是否为参数相同的组
        /// </summary>
        /// <returns></returns>
        public override bool IsSameParamGroup(Group group)
        {
            // The base comparison runs first; only if it passes are the type and the SRS
            // parameters compared.
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }

            SRSGroup srsgro = group as SRSGroup;

            // A group of another type fails the cast and compares as different.
            return ((srsgro != null) && (srsgro.m_AlgParam.IsSameParam(this.m_AlgParam)));
        }

        /// <summary>
        /// 判断是否支持EditMath操作
        /// </summary>
        /// <returns></returns>
        public override bool IsSupportEditMath()
        {
            // The result is constant for this group type.
            return true;
        }
        /// <summary>
        /// 得到算法参数的详细信息
        /// </summary>
        /// <returns></returns>
        public override string GetAlgParamDetail()
        {
            StringBuilder sb = new StringBuilder();
            sb.AddParamValue(ObdeVio.MultiLanguage.GetText(4100), GetMathShowGroupName(0));
            string name = ObdeVio.MultiLanguage.GetText(5512);
            // A fixed text entry is used as the name when no trigger signal is set.
            if (GetTrigSignal() != null)
            {
                name = GetTrigSignal().GetName();
            }
            sb.AddParamValue(ObdeVio.MultiLanguage.GetText(5508), name);
            sb.AddParamValue(ObdeVio.MultiLanguage.GetText(5510), GetTrigLevel().ToString());
            sb.AddParamValue(ObdeVio.MultiLanguage.GetText(5511), GetDelayCount().ToString());
            // The window text is read at an offset from the enum value, so an enum value of 2
            // reads text entry 578. The enum order must therefore line up with the text table.
            int language = 576 + (int)GetWindowType();
            sb.AddParamValue(ObdeVio.MultiLanguage.GetText(571), ObdeVio.MultiLanguage.GetText(language));
            sb.AddParamValue(ObdeVio.MultiLanguage.GetText(5393), GetOctave().ToString());
            sb.AddParamValue(ObdeVio.MultiLanguage.GetText(5416), GetLowBoundary().ToString());
            sb.AddParamValue(ObdeVio.MultiLanguage.GetText(5417), GetHighBoundary().ToString());
            sb.AddParamValue(ObdeVio.MultiLanguage.GetText(5419), GetDampRatio().ToString());
            sb.AddParamValue(ObdeVio.MultiLanguage.GetText(5420), GetBlowUp().ToString());
            // The header for the per-algorithm list appears only when at least one algorithm
            // exists.
            if (Algorithms.Count > 0)
            {
                sb.Append(ObdeVio.MultiLanguage.GetText(4101));
                sb.Append(":\r\n");
            }
            foreach (DHAlgorithm algo in Algorithms)
            {
                Signal srcSig;
                // Algorithms with no source signal, or with no destination signals, are left out
                // of the listing.
                if (algo.SourceSignals == null || algo.SourceSignals.Count == 0)
                {
                    continue;
                }
                srcSig = algo.SourceSignals[0];
                string sig1name = srcSig.GetName();

                if (algo.DesSignals == null)
                {
                    continue;
                }
                if (algo.DesSignals.Count == 0)
                {
                    continue;
                }
                string sig2name = "";
                // Destination names are joined with commas and no trailing separator, e.g.
                // "A,B,C".
                for (int i = 0; i < algo.DesSignals.Count; i++)
                {
                    Signal s = algo.DesSignals[i];
                    sig2name += s.GetName();
                    if (i != algo.DesSignals.Count - 1)
                    {
                        sig2name += ",";
                    }
                }
                // Each listing line pairs the first source signal's name with its destination
                // names.
                ObdeVio.ExtFun.AddParamValue(sb, sig1name, sig2name);
            }
            sb.Append("\r\n");

            return sb.ToString();
        }

        /// <summary>
        /// 子类复写
        /// </summary>
        protected override List<int> GetAllDesSignalID()
        {
            // A new list is filled from SRSAlgorithm.SupportSignalType, so callers can change it
            // without altering that source.
            List<int> list = new List<int>();
            list.AddRange(SRSAlgorithm.SupportSignalType);
            return list;
        }


        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // The common auto-link helper receives CreateSrsAlgorithm as its factory, so
            // auto-linked algorithms are built and registered the same way as manual ones.
            return base.CreateAutoLinkAlgoCommon(notlinkSignals, CreateSrsAlgorithm);
        }
    }
}
