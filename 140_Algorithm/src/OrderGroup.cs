/*
 * Manages a group of OrderAlgorithm units that share one order-analysis parameter set, a reference
 * speed signal (canSignal) and a phase signal. Each property setter stores the new value in the
 * group's orderParam and then passes it to every OrderAlgorithm in m_Algorithms, so the group copy
 * and the per-unit copies stay in step. SetSelectSignal works as a toggle for a source signal: it
 * removes the unit that already uses that signal, or it creates a new unit seeded with a clone of
 * orderParam and the current reference and phase signals. ValidateParm checks the analysis flags
 * and the sampling-rate limit, forces every signal status to 2 while the settings are invalid, and
 * restores the remembered status once they are valid again. Load, Save and Clone carry orderParam
 * along with the base group data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AnalysisInterface;
using System.Xml;

namespace Algorithm
{
    public class OrderGroup : Group
    {
        /// <summary>
        /// Master copy of the group's parameters. Each unit holds its own clone, so a later change
        /// reaches the units only through the Set* calls in the property setters.
        /// </summary>
        protected OrderAlgorithmParam orderParam;

        /// <summary>
        /// Reference speed signal. While it is held, this group is subscribed to its sample-rate
        /// change event (see DealCanEvent).
        /// </summary>
        private Signal canSignal;
        /// <summary>
        /// 相位信号, 20150115
        /// </summary>
        private Signal phaseSignal;

        /// <summary>
        /// Group signal status saved just before ValidateParm forces status 2; -1 means no status
        /// is saved.
        /// </summary>
        public int oldStatus = -1;

        public OrderGroup()
        {
            m_GroupType = 14;
            m_GroupName = "Order";
            orderParam = new OrderAlgorithmParam();
        }

        #region 电机转速参数
        public bool IsUseCanValue
        {
            get { return orderParam.IsUseCanValue; }
            set
            {
                orderParam.IsUseCanValue = value;
                // Filtering by type skips any unit that is not an OrderAlgorithm, so the cast in
                // the foreach below cannot fail.
                List<DHAlgorithm> orderList = (from info in m_Algorithms
                                               where info is OrderAlgorithm
                                               select info).ToList();
                foreach (OrderAlgorithm alg in orderList)
                {
                    alg.SetIsCanValue(value);
                }
            }
        }

        /// <summary>
        /// 电机转速
        /// </summary>
        public float UseCanValue
        {
            get { return orderParam.CanValue; }
            set
            {
                orderParam.CanValue = value;

                List<DHAlgorithm> orderList = (from info in m_Algorithms
                                               where info is OrderAlgorithm
                                               select info).ToList();
                foreach (OrderAlgorithm alg in orderList)
                {
                    alg.SetCanValue(value);
                }
            }
        }

        /// <summary>
        /// can转速的状态
        /// </summary>
        public SpeedStatus CanSpeedStatus
        {
            get { return orderParam.CanSpeedStatus; }
            set
            {
                // Unlike the other setters, this one builds the list before storing the value. The
                // order has no effect, because nothing in between reads orderParam.
                List<DHAlgorithm> orderList = (from info in m_Algorithms
                                               where info is OrderAlgorithm
                                               select info).ToList();

                orderParam.CanSpeedStatus = value;

                foreach (OrderAlgorithm alg in orderList)
                {
                    alg.SetCanSpeedStatus(value);
                }
            }
        }

        /// <summary>
        /// can的转速倍频
        /// </summary>
        public float CanSpeedSpan
        {
            get { return orderParam.CanSpeedSpan; }
            set
            {
                orderParam.CanSpeedSpan = value;

                List<DHAlgorithm> orderList = (from info in m_Algorithms
                                               where info is OrderAlgorithm
                                               select info).ToList();
                foreach (OrderAlgorithm alg in orderList)
                {
                    alg.SetCanSpeedSpan(value);
                }
            }
        }

        /// <summary>
        /// can的转速上限
        /// </summary>
        public float CanUpLimit
        {
            get { return orderParam.CanUpLimit; }
            set
            {
                orderParam.CanUpLimit = value;

                List<DHAlgorithm> orderList = (from info in m_Algorithms
                                               where info is OrderAlgorithm
                                               select info).ToList();
                foreach (OrderAlgorithm alg in orderList)
                {
                    alg.SetCanUpLimit(value);
                }
            }
        }

        /// <summary>
        /// can的转速下限
        /// </summary>
        public float CanDownLimit
        {
            get { return orderParam.CanDownLimit; }
            set
            {
                orderParam.CanDownLimit = value;

                List<DHAlgorithm> orderList = (from info in m_Algorithms
                                               where info is OrderAlgorithm
                                               select info).ToList();
                foreach (OrderAlgorithm alg in orderList)
                {
                    alg.SetCanDownLimit(value);
                }
            }
        }
        #endregion

        #region 分析的标志参数
        public bool IsCanAnalysis
        {
            get { return orderParam.IsCanAnalysis; }
            set
            {
                orderParam.IsCanAnalysis = value;

                List<DHAlgorithm> orderList = (from info in m_Algorithms
                                               where info is OrderAlgorithm
                                               select info).ToList();
                foreach (OrderAlgorithm alg in orderList)
                {
                    alg.SetIsCanAnalysis(value);
                }
            }
        }

        /// <summary>
        /// 是否时域分析
        /// </summary>
        public bool IsTimeAnalysis
        {
            get { return orderParam.IsTimeAnalysis; }
            set
            {
                orderParam.IsTimeAnalysis = value;

                List<DHAlgorithm> orderList = (from info in m_Algorithms
                                               where info is OrderAlgorithm
                                               select info).ToList();

                foreach (OrderAlgorithm alg in orderList)
                {
                    alg.SetIsTimeAnalysis(value);
                }
            }
        }
        #endregion

        #region 谱分析的参数
        /// <summary>
        /// 最大阶次
        /// </summary>
        public int OrderUpLimit
        {
            get { return orderParam.OrderUpLimit; }
            set
            {
                orderParam.OrderUpLimit = value;

                List<DHAlgorithm> orderList = (from info in m_Algorithms
                                               where info is OrderAlgorithm
                                               select info).ToList();
                foreach (OrderAlgorithm alg in orderList)
                {
                    alg.SetOrderUpLimit(value);
                }
            }
        }

        /// <summary>
        /// 阶次分辨率
        /// </summary>
        public int OrderResolution
        {
            get { return orderParam.OrderResolution; }
            set
            { 
                orderParam.OrderResolution = value;

                List<DHAlgorithm> orderList = (from info in m_Algorithms
                                               where info is OrderAlgorithm
                                               select info).ToList();
                foreach (OrderAlgorithm alg in orderList)
                {
                    alg.SetOrderResolution(value);
                }
            }
        }

        /// <summary>
        /// 按时间谱的时间跨度
        /// </summary>
        public float TimeSpan
        {
            get { return orderParam.TimeSpan; }
            set
            {
                orderParam.TimeSpan = value;

                List<DHAlgorithm> orderList = (from info in m_Algorithms
                                               where info is OrderAlgorithm
                                               select info).ToList();
                foreach (OrderAlgorithm alg in orderList)
                {
                    alg.SetTimeSpan(value);
                }
            }
        }

        /// <summary>
        /// 采样频率
        /// </summary>
        public float SampFreq
        {
            // Returns 0 when no reference signal is set, and ValidateParm then skips its
            // sampling-rate check.
            get { return canSignal == null ? 0f : canSignal.GetSampleFreq(); } 
        }
        #endregion

        #region 相位信号
        /// <summary>
        /// 返回相位信号的序列化字符串
        /// </summary>
        public string GetPhaseSignal()
        {
            return orderParam.PhaseSignal;
        }
        /// <summary>
        /// 设置相位信号
        /// </summary>
        public void SetPhaseSignal(Signal signal)
        {
            //20150115,相位信号单路，设置时，替换掉之前的信号
            List<DHAlgorithm> orderList = (from info in m_Algorithms
                                            where info is OrderAlgorithm
                                            select info).ToList();
            // ToList never returns null, so an empty group simply skips the loop.
            if (orderList != null && orderList.Count > 0)
            {
                foreach (OrderAlgorithm alg in orderList)
                {
                    alg.SetPhaseSignal(signal);
                }
            }
            phaseSignal = signal;
            // Only the serial number is kept in the parameter set. A null signal stores an empty
            // string.
            this.orderParam.PhaseSignal = signal == null ? string.Empty : signal.GetSerialNumber();
        }
        /// <summary>
        /// 设置选择的信号
        /// </summary>
        public void SetSelectSignal(Signal signal)
        {
            // Calling this twice with the same signal first adds a unit and then removes it again.
            DHAlgorithm alg = FindAlgBaseSourceSignal(signal);

            if (alg != null)
            {
                // The unit is taken out of the group's list before DelAlgorithm runs on it.
                m_Algorithms.Remove(alg);
                alg.DelAlgorithm();
                return;
            }

            // CreateDHAlgorithm has already added the unit and given it a clone of orderParam.
            // That clone is replaced further down by one taken after the serial numbers and
            // PreCanSpeedDown below are written.
            OrderAlgorithm orderAlg = CreateDHAlgorithm();
            if (orderAlg == null)
            {
                return;
            }

            if (canSignal != null)
            {
                orderParam.CanvSignal = canSignal.GetSerialNumber();
            }
            if (phaseSignal != null)
            {
                orderParam.PhaseSignal = phaseSignal.GetSerialNumber();
            }

            if (m_Query != null)
            {
                string canSpeedDown = (string)m_Query.GetDataValue("CanSpeedDown");
                if (!string.IsNullOrEmpty(canSpeedDown))
                {
                    float preCanSpeedDown;
                    // If parsing fails, the TryParse result is ignored and preCanSpeedDown is left
                    // at 0, and that 0 is stored.
                    float.TryParse(canSpeedDown, out preCanSpeedDown);
                    this.orderParam.PreCanSpeedDown = preCanSpeedDown;
                }
            }

            orderAlg.LinkSourceSignal(signal);
            orderAlg.OrderParam = this.orderParam.Clone();
            orderAlg.SetCanvSignal(canSignal);
            orderAlg.SetPhaseSignal(phaseSignal);
        }
        #endregion

        /// <summary>
        /// Rechecks the settings with the group's current limits whenever the reference signal's
        /// sample rate changes. The return value is discarded; only the status change matters here.
        /// </summary>
        void canSignal_EventSampleFreqChanged(object sender, SignalEventArgs e)
        {
            ValidateParm(CanUpLimit, OrderUpLimit);
        }

        /// <summary>
        /// Returns 0 when valid or when the group has no units, 1 when both analysis flags are
        /// false, 2 when the sampling rate is too low, and 3 when both checks fail. Example:
        /// SampFreq 10000, canUplimit 6000, orderUplimit 50 gives 600000/600000 = 1, which is not
        /// below 1, so it passes; with orderUplimit 60 the ratio is 0.83, so the result is 2. If
        /// the limit product is 0, the float division gives +Infinity, which passes.
        /// </summary>
        public int ValidateParm(float canUplimit, float orderUplimit)
        {
            int result = 0;
            if (Algorithms.Count == 0)
            {
                return result;
            }
            //不能时域,谱分析同时为false
            if (!IsCanAnalysis && !IsTimeAnalysis)
            {
                result = 1;
            }
            //采样频率要大于0,并且设定了CAN上限和阶次上限的时候需要判断CAN的采样频率要大于上面两个值
            if (SampFreq > 0f && SampFreq * 60f / (canUplimit * orderUplimit * 2f) < 1f)
            {
                result = result == 1 ? 3 : 2;
            }

            if (result != 0)
            {
                // Only the first failing call saves the status, so repeated failures never
                // overwrite the saved value with the forced status 2.
                if (oldStatus < 0)
                {
                    oldStatus = GetGroupSignalStatus();
                }
                SetAllSignalStatus(2);
            }
            else if (oldStatus != -1)
            {
                // After recovery the saved status is restored once and then cleared, so later
                // valid calls change nothing.
                SetAllSignalStatus(oldStatus);
                oldStatus = -1;
            }
            return result;
        }

        public string GetCanChannel()
        {
            return orderParam.CanvSignal;
        }

        /// <summary>
        /// 设置电机转速参考通道
        /// </summary>
        public void SetCanChannel(Signal signal)
        {
            // Every existing unit is switched to the new reference signal before the group's own
            // field changes.
            List<DHAlgorithm> orderList = (from info in m_Algorithms
                                            where info is OrderAlgorithm
                                            select info).ToList();
            if (orderList != null && orderList.Count > 0)
            {
                foreach (OrderAlgorithm alg in orderList)
                {
                    alg.SetCanvSignal(signal);
                }
            }
            // Unsubscribes from the old signal before replacing it and subscribes to the new one
            // afterwards. Without the first call, the old signal would keep triggering the
            // handler. The -= works because a delegate built from the same method and target
            // compares equal.
            DealCanEvent(false);

            canSignal = signal;

            DealCanEvent(true);

            this.orderParam.CanvSignal = signal == null ? string.Empty : signal.GetSerialNumber();
        }

        private void DealCanEvent(bool isAdd)
        {
            if (isAdd)
            {
                if (canSignal != null)
                {
                    canSignal.EventSampleFreqChanged += 
                        new EventHandler<SignalEventArgs>(canSignal_EventSampleFreqChanged);
                }
            }
            else
            {
                if (canSignal != null)
                {
                    canSignal.EventSampleFreqChanged -= 
                        new EventHandler<SignalEventArgs>(canSignal_EventSampleFreqChanged);
                }
            }
        }

        public bool Container(SChannel channel)
        {
            // True when a unit in this group already uses the channel's signal as its source.
            return FindAlgBaseSourceSignal(channel.Signal) != null;
        }

        #region Clone处理
        /// <summary>
        /// 克隆
        /// </summary>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // If the base clone is not an OrderGroup, null is returned. Otherwise the copy gets
            // its own clone of orderParam so it does not share parameters with this group.
            OrderGroup dstGroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as OrderGroup;
            if (dstGroup != null)
            {
                dstGroup.orderParam = orderParam.Clone();
                return dstGroup;
            }
            return null;
        }

        /// <summary>
        /// 克隆之后替换源信号
        /// </summary>
        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            foreach (DHAlgorithm alg in Algorithms)
            {
                alg.ReplaceSourceSignalAfterClone(dictionary);
            }

            // After the units' signals are replaced, the group's parameter set becomes a clone of
            // the first unit's, so the group and its units agree. With no units, the group keeps
            // the clone made in Clone.
            if (Algorithms != null && Algorithms.Count > 0)
            {
                orderParam = (Algorithms[0] as OrderAlgorithm).OrderParam.Clone();
            }
        }
        #endregion

        /// <summary>
        /// 根据类型创建分析单元类型
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Only the order algorithm type is created here; any other type returns null.
            if (t == OrderDefine.AlgorithmType)
            {
                OrderAlgorithm algOrder = CreateDHAlgorithm();
                return algOrder;
            }

            return null;
        }

        #region Load Save
        /// <summary>
        /// 载入缺省的分析参数
        /// </summary>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // A missing OrderGroup node keeps the current values. Loading orderParam before
            // base.LoadGroup means any unit created through CreateDHAlgorithm during that call
            // clones the loaded values.
            XmlNode xmlnode = node.SelectSingleNode("OrderGroup");
            if (xmlnode != null)
            {
                orderParam.Load(xmlnode);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            // Writes a child element named OrderGroup, the same name that LoadGroup looks up.
            XmlElement orderNode = node.OwnerDocument.CreateElement("OrderGroup");
            node.AppendChild(orderNode);
            orderParam.Save(orderNode);
            base.SaveGroup(node);
        }

        public override bool InitialGroup()
        {
            // The threshold is copied from the query into orderParam before base initialisation,
            // so units cloned afterwards carry it.
            orderParam.ThresholdValue = m_Query.GetRotateValidValue();
            return base.InitialGroup();
        }
        #endregion

        /// <summary>
        /// Each new unit gets its own clone of the current group parameters, is initialised, and is
        /// then added to the group, in that order.
        /// </summary>
        public OrderAlgorithm CreateDHAlgorithm()
        {
            OrderAlgorithm algOrder = new OrderAlgorithm();

            algOrder.OrderParam = orderParam.Clone();

            InitialAlgorithm(algOrder);

            AddAlgorithm(algOrder);

            return algOrder;
        }

        /// <summary>
        /// 当删除分析单元的时候，同时需要关联到原来
        /// </summary>
        public void DeleteOrderAlgorithm()
        {
            // Detaches from the reference signal's event and forgets any saved status before
            // removing every unit. canSignal and orderParam themselves are kept.
            DealCanEvent(false);
            oldStatus = -1;
            DeleteAllAlgorithm();
        }
    }
}
