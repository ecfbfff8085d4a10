/*
 * Base class that owns the list of WpfSignal wrappers a view works on. CreateDataMgr picks the
 * online or analysis subclass, and InitSignals then builds one wrapper per Signal, pairing it with
 * the hard channel at the same index. RefreshData and GetBalanceData pass a call on to every
 * wrapper. Each rebuild and Dispose first disposes and drops the previous wrappers.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Channel;
using Algorithm;
using System.ComponentModel.Design;


namespace ViewControl
{
    /// <summary>
    /// 数据管理基类
    /// </summary>
    internal abstract class DataMgr
    {
        protected List<WpfSignal> m_lstSignal;


        public DataMgr()
        {
            m_lstSignal = new List<WpfSignal>();
        }

        /// <summary>
        /// 初始化信号
        /// </summary>
        /// <param name="lstHardChannel"></param>
        /// <param name="lstSignal"></param>
        /// <param name="digitalCount"></param>
        /// <param name="displayDataType"></param>
        /// <param name="isSupportBalanceReresultDisplay">是否存在多参数平衡数据的处理方式，如果存在，多参数的平衡数据将处理成显示数据</param>
        public void InitSignals(List<HardChannel> lstHardChannel, List<Signal> lstSignal, int digitalCount, DisplayDataType displayDataType, bool isSupportBalanceReresultDisplay)
        {
            // Old wrappers are disposed even when the new list is null or empty, so in that case
            // the manager is left with no signals.
            ClearAllSignals();
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }
            for (int i = 0; i < lstSignal.Count; i++)
            {
                Signal signal = lstSignal[i];
                // lstHardChannel is read at the same index as lstSignal, so it needs at least as
                // many entries; a shorter list makes the indexer throw
                // ArgumentOutOfRangeException.
                HardChannel hc = lstHardChannel[i];
                WpfSignal wpfSignal = new WpfSignal(hc, signal, digitalCount, displayDataType, isSupportBalanceReresultDisplay);
                this.m_lstSignal.Add(wpfSignal);
            }
        }

        public List<WpfSignal> GetSignals()
        {
            // This is the live list, not a copy, so callers see later rebuilds and any change they
            // make alters the manager's own list.
            return this.m_lstSignal;
        }

        // 获取数据刷新
        public void RefreshData()
        {
            if (this.m_lstSignal == null || m_lstSignal.Count == 0)
            {
                return;
            }
            foreach (WpfSignal wpfSignal in m_lstSignal)
            {
                wpfSignal.GetCurrentPosValue();
            }
        }

        /// <summary>
        /// 读取事件反算信号的数据
        /// </summary>
        public void GetBalanceData()
        {
            if (this.m_lstSignal == null || m_lstSignal.Count == 0)
            {
                return;
            }
            foreach (WpfSignal wpfSignal in m_lstSignal)
            {
                wpfSignal.GetBalanceData();
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public virtual void Dispose()
        {
            this.ClearAllSignals();
        }

        /// <summary>
        /// 清楚信号
        /// </summary>
        private void ClearAllSignals()
        {
            foreach (WpfSignal sig in this.m_lstSignal)
            {
                sig.Dispose();
            }
            // Clearing after the loop leaves no disposed wrapper in the list for later calls to
            // reach.
            this.m_lstSignal.Clear();
        }

        public static DataMgr CreateDataMgr(bool isOnline)
        {
            DataMgr dataMgr = null;
            // true gives an OnlineDataMgr and false an AnalysisDataMgr, so the result is never
            // null.
            if (isOnline)
            {
                dataMgr = new OnlineDataMgr();
            }
            else
            {
                dataMgr = new AnalysisDataMgr();
            }
            return dataMgr;
        }
    }
}
