/*
 * Keeps a tunnel group's parameters and routes its signals to one tunnel algorithm, the first
 * entry in Algorithms, which the group creates when the first source signal is added. SetParam,
 * creation, load, save and clone keep m_AlgParam as the group's master copy, and each algorithm
 * receives its own clone of it. Source signals are added to, or removed from, that first
 * algorithm. Auto-linking returns its destination signals, and pruning against a source group
 * recalculates only once, at the end.
 */
using System.Collections.Generic;
using System.Xml;

namespace Algorithm
{
    public class TunnelGroup : Group
    {
        /// <summary>
        /// Master copy of the parameters; algorithms never share this instance and get a Clone of
        /// it instead.
        /// </summary>
        public TunnelAlgParam m_AlgParam;                  //组算法参数
        public HandleFillData EventDataUpdate;

        public delegate void HandleFillData(List<Filldata> ls);

        #region 函数

        //构造函数
        public TunnelGroup()
        {
            this.m_GroupType = GROUP_TYPE.TUNNEL_GROUP;
            this.m_GroupName = ObdeVio.MultiLanguage.GetText(5246);
            m_AlgParam = new TunnelAlgParam();
        }

        //设置参数
        public void SetParam(TunnelAlgParam param)
        {
            // Copies these eight fields one by one into the existing object, so fields that are
            // not listed keep their current values.
            m_AlgParam.m_tmScreenStart = param.m_tmScreenStart;              //屏幕开始时间
            m_AlgParam.m_nScreenStartPos = param.m_nScreenStartPos;          //屏幕开始的采样点位置 
            m_AlgParam.m_tmNowDataTime = param.m_tmNowDataTime;
            m_AlgParam.m_nInstantIndex = param.m_nInstantIndex;               //显示实时点位置  
            m_AlgParam.m_nFirstLeft = param.m_nFirstLeft;
            m_AlgParam.m_nFirstRight = param.m_nFirstRight;
            m_AlgParam.m_nSecondLeft = param.m_nSecondLeft;
            m_AlgParam.m_nSecondRight = param.m_nSecondRight;
            // Only the first algorithm receives the new parameters, and it gets a fresh clone
            // before ReSetParam, so later changes to m_AlgParam do not reach it until SetParam
            // runs again.
            if (Algorithms.Count > 0)
            {
                TunnelAlgorithm blockAlgorithm = Algorithms[0] as TunnelAlgorithm;
                if (blockAlgorithm != null)
                {
                    blockAlgorithm.m_TurnAlgParam = m_AlgParam.Clone();
                    blockAlgorithm.ReSetParam();
                }
            }
        }

        //创建组内算法
        public TunnelAlgorithm CreateTunnelalg()
        {
            TunnelAlgorithm Tunnelalg = new TunnelAlgorithm();
            // Gives the algorithm its own copy of the parameters before it is initialised and
            // registered in the group.
            Tunnelalg.m_TurnAlgParam = m_AlgParam.Clone();
            InitialAlgorithm(Tunnelalg);
            this.AddAlgorithm(Tunnelalg);
            return Tunnelalg;
        }

        //创建算法利用类型
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Only the tunnel group type creates an algorithm; any other type gives null.
            if (t == GROUP_TYPE.TUNNEL_GROUP)
                return CreateTunnelalg();
            return null;
        }
        //载入组
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            //自己的
            XmlNode paramNode = node.SelectSingleNode("TunAlgParam");
            // If the TunAlgParam node is missing, m_AlgParam keeps its current values. The
            // parameters are read before base.LoadGroup, so they are already loaded when the base
            // loading runs.
            if (paramNode != null)
            {
                m_AlgParam.ReadAlgParamEx(paramNode);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public void ReCalc()
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                TunnelAlgorithm alg = Algorithms[i] as TunnelAlgorithm;
                if (alg != null)
                {
                    alg.ReCalc();
                }
            }
        }
        //保存组
        public override void SaveGroup(XmlElement node)
        {
            //自己的
            XmlElement paramNode = node.OwnerDocument.CreateElement("TunAlgParam");
            m_AlgParam.SaveAlgParamEx(paramNode);
            node.AppendChild(paramNode);
            base.SaveGroup(node);
        }

        //克隆
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam,string strDirectory,bool bNew)
        {
            Group group = base.Clone(cloneParentAnalysis,passparam,strDirectory,bNew);
            TunnelGroup cloneGroup = group as TunnelGroup;
            // Replaces the clone's parameters with an independent copy, so editing one group does
            // not change the other.
            cloneGroup.m_AlgParam = m_AlgParam.Clone();
            return cloneGroup;
        }


        /// <summary>
        /// 添加源信号
        /// </summary>
        public void AddTurnSourceSinal(Signal signal)
        {
            // The first signal added creates the algorithm and links the signal to it; each later
            // signal goes to that same first algorithm. If Algorithms[0] is not a TunnelAlgorithm,
            // the signal is not added.
            if (Algorithms.Count == 0)
            {
                TunnelAlgorithm newAlg = CreateTunnelalg();

                newAlg.LinkSourceSignal(new List<Signal>() { signal });
            }
            else
            {
                TunnelAlgorithm curAlg = Algorithms[0] as TunnelAlgorithm;
                if (curAlg != null)
                {
                    curAlg.AddTurnSourceSinal(signal);
                }
            }
        }

        /// <summary>
        /// 删除源信号
        /// </summary>
        public void DelTurnSourceSignal(Signal signal,bool bCal)
        {
            if (Algorithms.Count != 0)
            {
                TunnelAlgorithm curAlg = Algorithms[0] as TunnelAlgorithm;
                if (curAlg != null)
                {
                    curAlg.DelTurnSourceSignal(signal,bCal);
                }
            }
        }

        /// <summary>
        /// Returns the first destination signal of the first algorithm, or null when there is no
        /// algorithm or it has no destination signals.
        /// </summary>
        internal Signal GetDesSignal()
        {
            if(Algorithms.Count>0 && Algorithms[0].DesSignals.Count>0)
            {
                return Algorithms[0].DesSignals[0];
            }
            return null;
        }

        /// <summary>
        /// 获取信号源数量
        /// </summary>
        public int GetSourceSignalCount()
        {
            int iCount;
            if (Algorithms.Count > 0)
            {
                iCount = Algorithms[0].SourceSignals.Count;
            }
            else
            {
                iCount = 0;
            }
            return iCount;
        }

        /// <summary>
        /// 支持编辑算法
        /// </summary>
        public override bool IsSupportEditMath()
        {
            return true;
        }
        // 组接收的信号，用于从其他组找对应信号
        protected override List<int> GetAllDesSignalID()
        {
            List<int> lss = new List<int>();
            // Returns a new list, so callers can change it without altering
            // TunnelAlgorithm.SupportSignalType.
            lss.AddRange(TunnelAlgorithm.SupportSignalType);
            return lss;
        }
        /// <summary>
        /// 将可以自动连接的的信号转变成相应的算法，返回算法的目标信道
        /// </summary>
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            List<Signal> channels = new List<Signal>();

          
            for (int i = 0; i < notlinkSignals.Count; i++)
            {
                AddTurnSourceSinal(notlinkSignals[i]);
            }

            // Returns every destination signal of the first algorithm, not only those made for
            // these signals. With no algorithm the list is empty.
            if (Algorithms.Count != 0)
            {
                channels.AddRange(Algorithms[0].DesSignals);
            }


            return channels;
        }

        // 删除不是来自源组的算法
        protected override void DelAlgorithmNotFromSourceGroup(Group sourceGroup)
        {

            // Signals are matched by serial number. For example, with sources 1, 2 and 3 and
            // source-group signals 1 and 3, only signal 2 is removed.
            List<Signal> allSourceSignals = sourceGroup.GetAllDesSignals();


            List<Signal> delLss = new List<Signal>();
            // 找出没有来源的信号，并且将所有在算法中的信号都删除
            for (int i = 0; i < Algorithms.Count; i++)
            {
                for (int j = 0; j < Algorithms[i].SourceSignals.Count; j++)
                {
                    int index = allSourceSignals.FindIndex(F => F.GetSerialNumber() == Algorithms[i].SourceSignals[j].GetSerialNumber());
                    if (index != -1)
                        continue;
                    delLss.Add(Algorithms[i].SourceSignals[j]);
                }
            }
            // Deletion happens after the scan, so SourceSignals is not changed while the loops
            // read it. Passing false skips a recalculation per signal, and the one ReCalc that
            // follows covers them all.
            for (int j = 0; j < delLss.Count; j++)
            {
                DelTurnSourceSignal(delLss[j], false);
            }
            ReCalc();
        }

        #endregion
    }
}
