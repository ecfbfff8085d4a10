/*
 * Holds the order-analysis settings of one group and manages the OrderAlgorithm instances created
 * for it, grouped by an algorithm name. SetSerialSignal replaces all algorithms of a name with one
 * new algorithm per source signal, each given orderParam.Clone() of the group's shared parameters;
 * two property setters also push their values into algorithms that already exist. The Get*Signal
 * methods find outputs of those algorithms by name, index and data type, and LoadGroup and
 * SaveGroup keep orderParam in an OrderGroup child node beside the base group data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 阶次分析类
    /// </summary>
    public class BalancerGroup : Group
    {
        /// <summary>
        /// Group-wide parameters that SetSerialSignal passes to each new algorithm through Clone();
        /// the OrderUpLimit and OrderResolution setters also forward their value to existing
        /// algorithms, OrderCanDown does not.
        /// </summary>
        protected OrderAlgorithmParam orderParam;

        public BalancerGroup()
        {
            m_GroupType = OrderDefine.BalancerType;
            m_GroupName = "Balancer";
            orderParam = new OrderAlgorithmParam();
            // A CanUpLimit of -1 switches off the upper speed check in the helpers' range tests,
            // while 20 stays as the lower bound.
            orderParam.CanUpLimit = -1;
            orderParam.CanDownLimit = 20;
            orderParam.IsTimeAnalysis = true;
            orderParam.TimeSpan = 1;
            orderParam.OrderUpLimit = 8;
            orderParam.OrderResolution = 4;
        }

        public int OrderUpLimit
        {
            get
            {
                return orderParam.OrderUpLimit;
            }
            set
            {
                orderParam.OrderUpLimit = value;

                // Pushes the new limit into every OrderAlgorithm already in the group; algorithms
                // created later get it from the cloned orderParam.
                List<DHAlgorithm> algorithmList = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                foreach (var item in algorithmList)
                {
                    (item as OrderAlgorithm).SetOrderUpLimit(value);
                }
            }
        }

        /// <summary>
        /// 阶次分辨率
        /// </summary>
        public int OrderResolution
        {
            get
            {
                return orderParam.OrderResolution;
            }
            set
            {
                orderParam.OrderResolution = value;

                // Same forwarding as OrderUpLimit, through SetOrderResolution.
                List<DHAlgorithm> algorithmList = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                foreach (var item in algorithmList)
                {
                    (item as OrderAlgorithm).SetOrderResolution(value);
                }
            }
        }

        /// <summary>
        /// 转速下限
        /// </summary>
        public int OrderCanDown
        {
            get
            {
                return orderParam.CanDownLimit;
            }
            set
            {
                // Unlike the two setters above, no existing algorithm is updated here; the value
                // travels on when SetSerialSignal next clones orderParam.
                orderParam.CanDownLimit = value;
            }
        }

        /// <summary>
        /// 设置阶次分析
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="canSignal"></param>
        /// <param name="phaseSignal"></param>
        public void SetSerialSignal(Signal[] signal, Signal canSignal, Signal phaseSignal, string algName)
        {
            // Removing earlier algorithms of the same name first makes repeated calls replace that
            // set instead of adding to it.
            DeleteOrderAlgorithm(algName);

            if (m_Query != null)
            {
                // Without a query object the threshold keeps its previous value.
                orderParam.ThresholdValue = m_Query.GetRotateValidValue();
            }

            for (int i = 0; i < signal.Length; ++i)
            {
                signal[i].GetSerialNumber();
                // Each call registers the new algorithm with the group, so one algorithm per
                // source signal ends up under algName.
                OrderAlgorithm alg = CreateDHAlgorithm();

                if (alg != null)
                {
                    // The can and phase serial numbers are written into orderParam before it is
                    // cloned, so each algorithm's parameters carry them and GetCanChannel can
                    // return the can number later; a null signal leaves the previous number in
                    // place.
                    if (canSignal != null)
                    {
                        orderParam.CanvSignal = canSignal.GetSerialNumber();
                    }
                    if (phaseSignal!=null)
                    {
                        orderParam.PhaseSignal = phaseSignal.GetSerialNumber();
                    }
                    alg.LinkSourceSignal(signal[i]);
                    alg.OrderParam = orderParam.Clone();
                    alg.SetCanvSignal(canSignal);
                    alg.SetPhaseSignal(phaseSignal);
                    alg.AlgName = algName;

                    // Every output signal of the new algorithm starts online, with status 0 and
                    // data storage off.
                    for (int j = 0; j < alg.DesSignals.Count; ++j)
                    {
                        alg.DesSignals[j].SetOnLineStatus(true);

                        alg.DesSignals[j].SetSignalStatus(0);

                        alg.DesSignals[j].SetStoreData(false);
                    }
                }
            }
        }

        /// <summary>
        /// 获取阶次分析重采样结果数据
        /// </summary>
        /// <returns></returns>
        public Signal GetOrderResamplingSignal(string algName, int index)
        {
            // index counts only the algorithms that share algName; the result is null when fewer
            // than index + 1 exist or when the chosen one has no resampling output.
            List<DHAlgorithm> orderList = GetOrderAlgorithm(algName);
            Signal signal = null;
            if(orderList!=null && orderList.Count>0 && orderList.Count> index)
            {
                signal = orderList[index].DesSignals.Find(delegate(Signal sign)
                {
                    return sign.GetSignalType() == (int)DataType.Resampling;
                });
            }
            return signal;
        }

        /// <summary>
        /// 获取阶次分析结果数据
        /// </summary>
        /// <returns></returns>
        public Signal GetOrderSignal(string algName, int index)
        {
            // Same lookup as GetOrderResamplingSignal, matching DataType.Order outputs.
            List<DHAlgorithm> orderList = GetOrderAlgorithm(algName);
            Signal signal = null;
            if (orderList != null && orderList.Count > 0 && orderList.Count > index)
            {
                signal = orderList[index].DesSignals.Find(delegate(Signal sign)
                {
                    return sign.GetSignalType() == (int)DataType.Order;
                });
            }
            return signal;
        }

        /// <summary>
        /// 获取波特图的数据
        /// </summary>
        /// <returns></returns>
        public Signal GetBodeSignal(string algName, int index)
        {
            // Same lookup as GetOrderResamplingSignal, matching DataType.Bode outputs.
            List<DHAlgorithm> orderList = GetOrderAlgorithm(algName);
            Signal signal = null;
            if (orderList != null && orderList.Count > 0 && orderList.Count > index)
            {
                signal = orderList[index].DesSignals.Find(delegate(Signal sign)
                {
                    return sign.GetSignalType() == (int)DataType.Bode;
                });
            }
            return signal;
        }

        /// <summary>
        /// 获取转速
        /// </summary>
        /// <returns></returns>
        public Signal GetCanSignal(string algName)
        {
            // Looks only at the first algorithm of the name and searches its source signals rather
            // than its outputs; null if none matches.
            List<DHAlgorithm> orderList = GetOrderAlgorithm(algName);
            Signal signal = null;
            if (orderList != null && orderList.Count > 0)
            {
                signal = orderList[0].SourceSignals.Find(delegate(Signal sign)
                {
                    return sign.GetSignalType() == (int)DataType.Rennelia_SN;
                });
            }
            return signal;
        }

        /// <summary>
        /// get the can signal's serial number
        /// </summary>
        /// <returns></returns>
        public string GetCanChannel()
        {
            // Last can serial number stored in orderParam by SetSerialSignal.
            return orderParam.CanvSignal;
        }

        /// <summary>
        /// pause the calculate
        /// </summary>
        public void Pause(string algName, bool pause)
        {
            List<DHAlgorithm> orderList = GetOrderAlgorithm(algName);
            // GetOrderAlgorithm never returns null, so an unknown name pauses nothing.
            orderList.ForEach(delegate(DHAlgorithm item)
            {
                OrderAlgorithm alg = item as OrderAlgorithm;
                if (alg != null)
                {
                    alg.Pause = pause;
                }
            });
        }

        #region override
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Only the order algorithm type is built here; any other type code yields null.
            if (t == OrderDefine.AlgorithmType)
            {
                OrderAlgorithm orderAlg = CreateDHAlgorithm();
                return orderAlg;
            }

            return null;
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // orderParam is restored before base.LoadGroup runs; if the OrderGroup node is absent,
            // the current values, such as the constructor defaults, remain.
            XmlNode orderNode = node.SelectSingleNode("OrderGroup");
            if (orderNode != null)
            {
                orderParam.Load(orderNode);
            }

            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            // Written under the node name LoadGroup looks for, ahead of the base group data.
            XmlElement balancerNode = node.OwnerDocument.CreateElement("OrderGroup");
            node.AppendChild(balancerNode);
            orderParam.Save(balancerNode);

            base.SaveGroup(node);
        }
        #endregion

        #region private
        /// <summary>
        /// 创建 算法
        /// </summary>
        /// <returns></returns>
        public OrderAlgorithm CreateDHAlgorithm()
        {
            // The algorithm is both initialized and registered with the group, so callers that
            // need a fresh set must delete the old ones first, as SetSerialSignal does.
            OrderAlgorithm alg = new OrderAlgorithm();
            base.InitialAlgorithm(alg);
            base.AddAlgorithm(alg);

            return alg;
        }

        /// <summary>
        /// delete the order Algorithm
        /// </summary>
        public void DeleteOrderAlgorithm(string algName)
        {
            // The loop walks the separate list built by ToList in GetOrderAlgorithm, not the
            // group's collection, so deleting entries does not shift it.
            List<DHAlgorithm> algorithmList = GetOrderAlgorithm(algName);
            if (algorithmList != null)
            {
                for (int i = 0; i < algorithmList.Count; ++i)
                {
                    DeleteAlgorithm(algorithmList[i]);
                }
            }
        }

        /// <summary>
        /// get the order algorithm
        /// </summary>
        /// <param name="algName"></param>
        /// <returns></returns>
        public List<DHAlgorithm> GetOrderAlgorithm(string algName)
        {
            // Matches by exact AlgName equality over the group's algorithms and returns a new
            // list, empty when nothing matches.
            var result = from alg in Algorithms where (alg as OrderAlgorithm).AlgName == algName select alg;
            return result.ToList<DHAlgorithm>();
        }
        #endregion
    }
}
