/*
 * Manages a group of order-analysis algorithms, one per source signal, that share a name and are
 * set up from one group-level OrderAlgorithmParam. SetSerialSignal replaces the algorithms of a
 * given name and builds a new one for each input signal. Each new algorithm gets its own copy of
 * the shared parameters. The getters then look up the result signals of one of those algorithms by
 * name and position. LoadGroup and SaveGroup keep the shared parameters in an OrderGroup XML child
 * next to the base group data.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
namespace Algorithm
{
    public class BalancerGroup : Group
    {
        #region 变量
        /// <summary>
        /// Group-wide template that each new algorithm receives a Clone of, so later edits here
        /// reach existing algorithms only where a setter pushes them explicitly.
        /// </summary>
        protected OrderAlgorithmParam orderParam;
        #endregion

        #region 属性
        public int OrderUpLimit
        {
            get { return orderParam.OrderUpLimit; }
            set
            {
                orderParam.OrderUpLimit = value;
                // The new value is stored in the template for algorithms created later and also
                // pushed to every OrderAlgorithm already in the group.
                List<DHAlgorithm> lists = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                foreach (OrderAlgorithm alg in lists)
                {
                    alg.SetOrderUpLimit(value);
                }
            }
        }
        public int OrderResolution
        {
            get { return orderParam.OrderResolution; }
            set
            {
                orderParam.OrderResolution = value;
                List<DHAlgorithm> lists = m_Algorithms.Where(info => info is OrderAlgorithm).ToList();
                foreach (OrderAlgorithm alg in lists)
                {
                    alg.SetOrderResolution(value);
                }
            }
        }
        /// <summary>
        /// Unlike OrderUpLimit and OrderResolution, this and the two properties below change only
        /// the template, so existing algorithms keep their cloned values until SetSerialSignal
        /// rebuilds them.
        /// </summary>
        public float OrderCanDown
        {
            get { return orderParam.CanDownLimit; }
            set { orderParam.CanDownLimit = value; }
        }
        public bool UseVirRotate
        {
            get { return orderParam.IsUseCanValue; }
            set  {orderParam.IsUseCanValue = value; }
        }
        public float VirRotate
        {
            get { return orderParam.CanValue; }
            set { orderParam.CanValue = value; }
        }
        #endregion

        #region 设置处理方式
         public void SetSerialSignal(Signal[] signal, Signal canSignal, Signal phaseSignal, string algName, 
            bool isUseVirtualSpeed, float virtualSpeed)
        {
            //删除同名算法
            DeleteOrderAlgorithm(algName);
            // Without a query object the threshold keeps its loaded or earlier value.
            if (m_Query != null)
            {
                orderParam.ThresholdValue = m_Query.GetRotateValidValue();
            }
            orderParam.IsUseCanValue = isUseVirtualSpeed;
            orderParam.CanValue = virtualSpeed;
            for (int i = 0; i < signal.Length; i++)
            {
                signal[i].GetSerialNumber();
                //建立新的算法
                OrderAlgorithm algorithm = CreateDHAlgorithm();
                if (algorithm != null)
                {
                    // A null can or phase signal leaves the serial already in the template from an
                    // earlier call or load, and that older value is copied into the algorithm.
                    if (canSignal != null)
                    {
                        orderParam.CanvSignal = canSignal.GetSerialNumber();
                    }
                    if (phaseSignal != null)
                    {
                        orderParam.PhaseSignal = phaseSignal.GetSerialNumber();
                    }
                    // Recloned after the channel serials are set, replacing the copy made in
                    // CreateDHAlgorithm, which did not yet hold them.
                    algorithm.OrderParam = orderParam.Clone();
                    algorithm.LinkSourceSignal(signal[i]);
                    algorithm.SetCanvSignal(canSignal);
                    algorithm.SetPhaseSignal(phaseSignal);
                    algorithm.AlgName = algName;
                    // Every output signal of the new algorithm is marked on line, given status 0
                    // and excluded from storage.
                    for (int j = 0; j < algorithm.DesSignals.Count; j++)
                    {
                        algorithm.DesSignals[j].SetOnLineStatus(true);
                        algorithm.DesSignals[j].SetSignalStatus(0);
                        algorithm.DesSignals[j].SetStoreData(false);
                    }
                }
            }
        }
         /// <summary>
         /// Index counts only algorithms with this name, in the group's order. An index at or past
         /// their count gives null, as does a name with no algorithms or an algorithm with no
         /// resample output.
         /// </summary>
         public Signal GetOrderResamplingSignal(string algName, int index)
         {
             List<DHAlgorithm> lists = GetOrderAlgorithm(algName);
             Signal signal;
             if (lists == null || lists.Count <= 0 || lists.Count <= index)
             {
                 signal = null;
                 return signal;
             }
             signal = lists[index].DesSignals.Find(info => info.GetSignalType() == (int)SignalType.ResampleSignal);
             return signal;
         }
         public Signal GetOrderSignal(string algName, int index)
         {
             List<DHAlgorithm> lists = GetOrderAlgorithm(algName);
             Signal signal;
             if (lists == null || lists.Count <= 0 || lists.Count <= index)
             {
                 signal = null;
                 return signal;
             }
             signal = lists[index].DesSignals.Find(info => info.GetSignalType() == (int)SignalType.OrderSpectrumSignal);
             return signal;
         }
         public Signal GetBodeSignal(string algName, int index)
         {
             List<DHAlgorithm> lists = GetOrderAlgorithm(algName);
             Signal signal;
             if (lists == null || lists.Count <= 0 || index >= lists.Count)
             {
                 signal = null;
                 return signal;
             }
             signal = lists[index].DesSignals.Find(info => info.GetSignalType() == (int)SignalType.OrderBodeSignal);
             return signal;
         }
         /// <summary>
         /// The can signal is read from the first named algorithm's sources, since SetSerialSignal
         /// links the same can signal to each algorithm it builds.
         /// </summary>
         public Signal GetCanSignal(string algName)
         {
             List<DHAlgorithm> lists = GetOrderAlgorithm(algName);
             Signal signal;          
             if (lists == null || lists.Count <= 0)
             {
                 signal = null;
                 return signal;
             }
             signal = lists[0].SourceSignals.Find(info => info.GetSignalType() == (int)SignalType.CanvSignal);
             return signal;
         }
         /// <summary>
         /// Returns the serial kept in the template, which may come from an earlier SetSerialSignal
         /// call or a load rather than from the current algorithms.
         /// </summary>
         public String GetCanChannel()
         {
             return orderParam.CanvSignal;
         }
         public void Pause(string algName, bool pause)
         {
             List<DHAlgorithm> lists = GetOrderAlgorithm(algName);
             // GetOrderAlgorithm returns an empty list rather than null, so an unknown name pauses
             // nothing.
             lists.ForEach(item =>
                 {
                     OrderAlgorithm alg = item as OrderAlgorithm;
                     if (alg != null)
                     {
                         alg.Pause = pause;
                     }
                 });
         }
        #endregion

        #region DHAlgorithm实现
         public override DHAlgorithm CreateDHAlgorithm(Int32 iDHAlgorithtype)
        {
            // Only the order algorithm type code builds an algorithm here; any other code yields
            // null.
            if (iDHAlgorithtype == OrderDefine.AlgorithmType)
            {
                OrderAlgorithm algorithm = CreateDHAlgorithm();
                return algorithm;
            }
            return null;
        }
         public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
         {
             //分析组属性处理
             XmlNode OrderNode = node.SelectSingleNode("OrderGroup");
             if (OrderNode != null)
             {
                 // Loading the template before the base group means algorithms created afterwards
                 // through CreateDHAlgorithm clone the loaded values. Without an OrderGroup node
                 // the constructor defaults stay.
                 orderParam.Load(OrderNode);
             }
             base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);

         }
         public override void SaveGroup(XmlElement node)
         {
             //分析组属性处理
             XmlElement orderElement = node.OwnerDocument.CreateElement("OrderGroup");
             // Written under the same OrderGroup name that LoadGroup looks for, before the base
             // group's own content.
             node.AppendChild(orderElement);
             orderParam.Save(orderElement);
             base.SaveGroup(node);
         }
        #endregion

        #region 分析算法函数处理
         public BalancerGroup() : base()
         {
             m_GroupName = "Balancer";
             m_GroupType = OrderDefine.BalancerType;
             // Defaults for a new group, for example orders up to 8 at resolution 4. LoadGroup
             // overwrites them when the saved group has an OrderGroup node.
             orderParam = new OrderAlgorithmParam();
             orderParam.CanUpLimit = -1.0f;
             orderParam.OrderUpLimit = 8;
             orderParam.OrderResolution = 4;
             orderParam.CanDownLimit = 20.0f;
             orderParam.TimeSpan = 1.0f;
             orderParam.IsTimeAnalysis = true;
         }
        public OrderAlgorithm CreateDHAlgorithm()
        {
            OrderAlgorithm algorithm = new OrderAlgorithm();
            // The algorithm gets a copy of the group settings before it is initialised and
            // registered in the group; the caller then sets its channels and signals.
            algorithm.OrderParam = orderParam.Clone();
            base.InitialAlgorithm(algorithm);
            base.AddAlgorithm(algorithm);
            return algorithm;
        }
        public void DeleteOrderAlgorithm(string algName)
        {
            List<DHAlgorithm> lists = GetOrderAlgorithm(algName);
            if (lists != null)
            {
                // The list is a snapshot made by ToList, so removing algorithms from the group
                // inside this loop does not disturb the iteration.
                for (int i = 0; i < lists.Count; i++)
                {
                    DeleteAlgorithm(lists[i]);
                }
            }
        }
        public List<DHAlgorithm> GetOrderAlgorithm(string algName)
        {
            // Every algorithm in the group is assumed to be an OrderAlgorithm, since the cast
            // result is used without a null check. Names must match exactly, and no match gives an
            // empty list.
            List<DHAlgorithm> lists = base.Algorithms.Where(alg => (alg as OrderAlgorithm).AlgName == algName).ToList();
            return lists;
        }
        #endregion
    }
}
