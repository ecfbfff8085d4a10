/*
 * Builds the display wrappers for a trial chart's signals and works out the values they show.
 * InitSignals pairs each algorithm signal with the hardware channel at the same index. It picks a
 * wrapper kind for each one (CAN, virtual, stable-time or plain) and subscribes to the first
 * signal's sample-parameter change so that RefreshData runs again. RefreshData clears every
 * wrapper's "value obtained" flag, reads the plain and stable-time signals, and then computes
 * virtual signals in rounds until a round makes no progress. Precision and value lookups match
 * wrappers to signals by reference. CreateDataMgr picks the online or analysis subclass, and
 * AnalysisDataMgr adds positioning of the cursor.
 */
using System;
using System.Collections.Generic;
using Channel;
using System.Windows;
using Algorithm;
namespace ViewControl
{
    /// <summary>
    /// 数据处理管理
    /// 与接口层打交道-获取数据
    /// </summary>
    abstract class DataMgr
    {
        /// <summary>
        /// Can信号类型
        /// </summary>
        private const int CanSignalType = 32;
        /// <summary>
        /// 稳定时间信号的序列号
        /// </summary>
        private const string StableTimeSerialNumber = "62CC2189-C588-4C65-AD2E-3003A3027242";
        /// <summary>
        /// 信号管理
        /// </summary>
        protected List<WpfSignal> m_lstSignal;

        /// <summary>
        /// The wrapper list is created once here; later loads clear and refill it in place rather
        /// than replacing it.
        /// </summary>
        public DataMgr()
        {
            m_lstSignal = new List<WpfSignal>();
        }

        /// <summary>
        /// 添加通道
        /// </summary>
        public void InitSignals(List<HardChannel> lstHardChannel, List<Algorithm.Signal> lstSignal, VirChnGroup virChnGroup)
        {
            // Disposing and unsubscribing the old wrappers first means repeated calls rebuild from
            // scratch; a null or empty signal list leaves the manager empty.
            ClearAllSignals();
            if (lstSignal == null || lstSignal.Count==0)
            {
                return;
            }
            for (int i = 0; i < lstSignal.Count; i++)
            {
                Algorithm.Signal signal = lstSignal[i];
                // The hardware channel list must be at least as long as the signal list and
                // aligned with it by index; entries may be null, as in analysis mode where every
                // channel is null.
                HardChannel hardChannel = lstHardChannel[i];
                
                //构建可视化信号
                WpfSignal wpfSignal;
                // The type check comes first, so a signal of the CAN type always becomes a
                // WpfCanSignal and is never looked up as virtual or stable-time.
                if (signal.GetSignalType() == CanSignalType)
                {//Can信号
                    wpfSignal = new WpfCanSignal(hardChannel,signal);
                }
                else
                {
                    // The virtual-group lookup by serial number runs before the stable-time check,
                    // so a signal found in the group is wrapped as virtual whatever its serial
                    // number is.
                    VirChnAlgorithm virAlgorithm = virChnGroup.FindVirAlgorithm(signal.GetSerialNumber());
                    if (virAlgorithm != null)
                    {//是虚拟通道，里面有虚拟算法对象
                        wpfSignal = new WpfVirSignal(hardChannel, signal, virAlgorithm);
                    }
                    else if (signal.GetSerialNumber() == StableTimeSerialNumber)
                    {
                        wpfSignal = new WpfStableTimeSignal(hardChannel, signal);
                    }
                    else
                    {
                        wpfSignal = new WpfSignal(hardChannel, signal);
                    }
                }
                // Wrappers keep the input order, which GetTopTableSignals and GetSortSignal
                // preserve.
                m_lstSignal.Add(wpfSignal);
            }
            //OnLine Analysis时的信号参数改变注册
            if (lstSignal.Count > 0)
            {
                Algorithm.Signal signal = lstSignal[0];
                // Only the first signal's event is subscribed; a change on it refreshes every
                // wrapper through RefreshData.
                signal.EventSampleParamChanged += SignalSampleParamChangedEvent;
            }
        }

        private void SignalSampleParamChangedEvent(object sender, SignalEventArgs e)
        {
            RefreshData();
        }

        /// <summary>
        /// 设置精度
        /// </summary>
        public void SetDigitalCount(List<Algorithm.Signal> lstSignal, List<int> lstDot)
        {
            // For each given signal, the wrapper holding the same reference gets the matching
            // precision; signals without a wrapper are skipped. lstDot must be index-aligned with
            // lstSignal, so signals [A, B] with dots [2, 3] set A's Dot to 2 and B's to 3.
            for (int i = 0; i < lstSignal.Count; i++)
            {
                Algorithm.Signal signal = lstSignal[i];
                int dot = lstDot[i];
                for (int j = 0; j < m_lstSignal.Count; j++)
                {
                    WpfSignal wpfSignal = m_lstSignal[j];
                    if (wpfSignal.Signal == signal)
                    {
                        wpfSignal.Dot = dot;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 获取当前显示的所有值
        /// </summary>
        /// <returns></returns>
        public string[] GetSignalValue(List<Algorithm.Signal> lstSignal)
        {
            // There is one slot per requested signal in request order; a signal with no wrapper
            // leaves null in its slot.
            string[] values = new string[lstSignal.Count];
            for (int i = 0; i < lstSignal.Count; i++)
            {
                Algorithm.Signal signal = lstSignal[i];
                for (int j = 0; j < m_lstSignal.Count; j++)
                {
                    WpfSignal wpfSignal = m_lstSignal[j];
                    if (wpfSignal.Signal == signal)
                    {
                        values[i] = wpfSignal.GetBottomTableData();
                        break;
                    }
                }
            }
            return values;
        }
        /// <summary>
        /// 获取顶部表格的WpfSignal
        /// </summary>
        /// <returns></returns>
        public List<WpfSignal> GetTopTableSignals()
        {
            List<WpfSignal> lstSignal = new List<WpfSignal>();
            foreach (var item in m_lstSignal)
            {
                // Keeps wrapper order and returns a new list, so the caller may change it freely.
                if (item.IsDisplayInTopTable)
                {
                    lstSignal.Add(item);
                }
            }
            return lstSignal;
        }
        /// <summary>
        /// 获取所有信号
        /// </summary>
        /// <returns></returns>
        public List<Algorithm.Signal> GetAllSignal()
        {
            List<Algorithm.Signal> lstSignal = new List<Algorithm.Signal>();
            foreach (WpfSignal item in m_lstSignal)
            {
                lstSignal.Add(item.Signal);
            }
            return lstSignal;
        }

        /// <summary>
        /// 排序信号
        /// </summary>
        /// <param name="lstCommon"></param>
        /// <param name="lstVir"></param>
        /// <param name="lstStableTime"></param>
        public void GetSortSignal(out List<WpfSignal> lstCommon, out List<WpfVirSignal> lstVir, out List<WpfStableTimeSignal> lstStableTime)
        {
            // The order of the checks matters: virtual wrappers are caught first, then stable-time
            // ones, and anything else (plain and CAN wrappers) goes to the common list.
            lstCommon = new List<WpfSignal>();
            lstVir = new List<WpfVirSignal>();
            lstStableTime = new List<WpfStableTimeSignal>();
            foreach (var item in m_lstSignal)
            {
                if (item is WpfVirSignal)
                {
                    lstVir.Add(item as WpfVirSignal);
                }
                else if (item is WpfStableTimeSignal)
                {
                    lstStableTime.Add(item as WpfStableTimeSignal);
                }
                else
                {
                    lstCommon.Add(item);
                }
            }
        }
        /// <summary>
        /// 刷新数据
        /// </summary>
        public void RefreshData()
        {
            if (m_lstSignal == null || m_lstSignal.Count == 0)
            {
                return;
            }
            for (int i = 0; i < m_lstSignal.Count; i++)
            {
                WpfSignal wpfSignal = m_lstSignal[i];
                // Clearing the flags first ensures that virtual signals only use input values read
                // in this pass.
                wpfSignal.ResetGetValueStatus();
            }
            //普通通道
            List<WpfSignal> lstCommon;
            List<WpfVirSignal> lstVir;
            List<WpfStableTimeSignal> lstStableTime;
            GetSortSignal(out lstCommon, out lstVir, out lstStableTime);
            // Common and stable-time signals are read before any virtual signal so that their
            // values can serve as virtual inputs.
            for (int i = 0; i < lstCommon.Count; i++)
            {
                WpfSignal wpfSignal = lstCommon[i];
                wpfSignal.GetCurrentPosValue();
            }
            for (int i = 0; i < lstStableTime.Count; i++)
            {
            	WpfSignal wpfSignal = lstStableTime[i];
            	wpfSignal.GetCurrentPosValue();
            }
            //虚拟通道
            while (lstVir.Count > 0)
            {
                // Each round computes every remaining virtual signal whose inputs all have a
                // value; if a computed virtual signal is then marked as obtained, a virtual signal
                // depending on it is done in the next round. For example, with V2 built on V1 and
                // V1 on plain A, round one computes V1 and round two computes V2.
                List<WpfVirSignal> lstVirSame = new List<WpfVirSignal>();
                for (int i = 0; i < lstVir.Count; i++)
                {
                    WpfVirSignal wpfVirSignal = lstVir[i];
                    List<Algorithm.Signal> calSignals = wpfVirSignal.GetCalSignal();
                    List<float> vals = new List<float>();
                    foreach (Algorithm.Signal calSignal in calSignals)
                    {
                        foreach (WpfSignal wpfSignal in m_lstSignal)
                        {
                            if (wpfSignal.Signal == calSignal && wpfSignal.IsGetValue)
                            {
                                vals.Add(wpfSignal.SignalVal);
                                break;
                            }
                        }
                    }
                    // Each input is looked up separately, so one missing or not-yet-read input
                    // keeps the whole virtual signal back for a later round.
                    if (vals.Count == calSignals.Count)
                    {//获得计算的值
                        wpfVirSignal.CalResult(vals);
                        wpfVirSignal.GetCurrentPosValue();
                        lstVirSame.Add(wpfVirSignal);
                    }
                }
                if (lstVirSame.Count == 0)
                {
                    // A round with no progress ends the loop, which ensures it terminates; virtual
                    // signals whose inputs never appear (missing or circular) get no new value in
                    // this pass.
                    break;
                }
                foreach (WpfVirSignal item in lstVirSame)
                {
                    // Computed signals are removed after the round rather than during it, so the
                    // indexed loop above is not disturbed.
                    lstVir.Remove(item);
                }
            }
        }
        /// <summary>
        /// 销毁对象
        /// </summary>
        public virtual void Dispose()
        {
            ClearAllSignals();
        }

        /// <summary>
        /// 清除所有的通道
        /// </summary>
        private void ClearAllSignals()
        {
            // Unsubscribing from every wrapper's signal covers the one signal actually subscribed
            // in InitSignals, whichever it was.
            foreach (WpfSignal wpfSignal in m_lstSignal)
            {
                wpfSignal.Signal.EventSampleParamChanged -= SignalSampleParamChangedEvent;
                wpfSignal.Dispose();
            }
            m_lstSignal.Clear();
        }

        public static DataMgr CreateDataMgr(bool isOnline)
        {
            DataMgr dataMgr = null;
            // True gives OnlineDataMgr and false gives AnalysisDataMgr, so the result is never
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

    /// <summary>
    /// 数据分析时的处理管理类
    /// </summary>
    class AnalysisDataMgr : DataMgr
    {
        /// <summary>
        /// 设置位置
        /// </summary>
        /// <param name="instantIndex"></param>
        /// <param name="yellowLinePos"></param>
        public void SetPos(int instantIndex, double yellowLinePos)
        {
            // The position goes only to wrappers whose deal data is AnalysisDealData, and others
            // are skipped; callers then run RefreshData to update the shown values.
            foreach (WpfSignal wpfSignal in m_lstSignal)
            {
                DealData dealData = wpfSignal.GetDealData();
                if (dealData is AnalysisDealData)
                {
                    AnalysisDealData analysisDealData = dealData as AnalysisDealData;
                    analysisDealData.SetPos(instantIndex, yellowLinePos);
                }
            }
        }

        /// <summary>
        /// 销毁对象
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
