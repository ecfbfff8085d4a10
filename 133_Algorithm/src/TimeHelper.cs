/*
 * Base time-domain stage of order analysis. LinkAlgo pairs each signal with the OrderAlgorithm at
 * the same index and designs the filter, so OrderAlgParam must be set first; SetWrapInfo points
 * the shared block reader at MiddleParam.Postion. Once MiddleParam is at DealTimeSignal, each
 * ParallDeal call reads one block per signal, low-pass filters it at a cutoff that follows the
 * effective speed and drops the first OFFSETPOINTS samples. It then loads the algorithm buffers,
 * computes all algorithms in parallel, fires events in order and sends results through the first.
 * With IsUseVirtualRenneliaValue the window is placed from the configured speed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Algorithm
{
    public class TimeHelper : ITimeHelper, IBaseHelper
    {
        /// <summary>
        /// SetWrapInfo asks the block reader for this many extra samples, so a block still holds
        /// the full resampling length after ReadData drops them.
        /// </summary>
        public const int OFFSETPOINTS = 500;//时间域存储是从前500截取
        protected List<OrderAlgorithm> m_Algorithm;

        protected List<Signal> m_Signals;

        /// <summary>
        /// Private, so only this class's ReadData filters; it is redesigned for every signal on
        /// each cycle.
        /// </summary>
        private FilterUser m_FilterUser = new FilterUser();

        /// <summary>
        /// Shared with derived classes; SetWrapInfo sets its position and length, and ReadData
        /// pulls blocks from it.
        /// </summary>
        protected MultiBlockProcessData m_BlockProcess = new MultiBlockProcessData();

        public bool IsHzOrder { get; set; }
        public bool IsNewOrder { get; set; }
        public OrderAlgorithmParam OrderAlgParam { get; set; }

        public OrderMiddleParam MiddleParam { get; set; }

        /// <summary>
        /// 时间域设计滤波系数
        /// </summary>
        public void DesignFilter(float SpeedValue = 0)
        {
            int filterType = 1;//滤波器种类，1：表示低通滤波
            int fastOrSlowWay = 3;//3表示采用最慢的
            float filterGainRatio = 0.3f;
            float fastStopDecayRatio = 40;
            double fltPassFreq = 80;
            double fltPassFreq1 = 140;
            double fltStopFreq = 160;
            double fltStopFreq1 = 200;
            float filterFs = 1000;
            // The cutoff is the larger of half of OrderUpLimit * 2 * SpeedValue / 60 and signal
            // 0's rate / 200: limit 16 at speed 3000 gives 800 Hz against 25600 / 200 = 128 Hz.
            // With SpeedValue 0, as LinkAlgo passes, the rate floor applies; the fixed 80 Hz and
            // 1000 Hz remain only without signals.
            float fltSpeedFreq = OrderAlgParam.OrderUpLimit * 2 * SpeedValue / 60.0f;
            if (this.m_Signals != null && this.m_Signals.Count > 0)
            {
                fltPassFreq = fltSpeedFreq / 2 < this.m_Signals[0].GetSampleFreq() / 200 ? this.m_Signals[0].GetSampleFreq() / 200 : fltSpeedFreq / 2;
                filterFs = this.m_Signals[0].GetSampleFreq();
            }
            int nIIRFilterID = 1000;
            this.m_FilterUser.setFilterParameter(filterType, fastOrSlowWay, fltPassFreq, fltPassFreq1, fltStopFreq, fltStopFreq1,
                filterFs, nIIRFilterID, filterGainRatio, fastStopDecayRatio, 30);
            this.m_FilterUser.setWindowType(2);
            this.m_FilterUser.DesignFilter();
            if (this.m_FilterUser.m_bStability)
            {
                this.m_FilterUser.GetMaxMin();
            }
            this.m_FilterUser.setFirstInputState(true);
        }

        /// <summary>
        /// 设定信号与算法列表关联关系
        /// </summary>
        /// <param name="signals"></param>
        /// <param name="algs"></param>
        public void LinkAlgo(List<Signal> signals, List<OrderAlgorithm> algs)
        {
            // m_Signals[i] and m_Algorithm[i] must correspond; the read methods index both by the
            // signal index, so algs needs at least as many entries as signals.
            m_Signals = signals;
            m_Algorithm = algs;
            m_BlockProcess.SetSourceSignal(signals);
            DesignFilter();
        }

        /// <summary>
        /// 时间轴参数清零
        /// </summary>
        public void ParamClear()
        {
            // Returns MiddleParam to its start state with step DealCanSpeed and -1 sentinels;
            // EffectiveSpeedValue -1 makes SetWrapInfoByVirSpeed treat its next call as the first
            // and restart at position 0.
            if (MiddleParam != null)
            {
                // Both flags give Both, one flag gives its own mode, neither gives None.
                MiddleParam.AnalysisModel = OrderAlgParam.IsCanAnalysis && OrderAlgParam.IsTimeAnalysis ? OrderAnalysisModel.Both : (OrderAlgParam.IsCanAnalysis ? OrderAnalysisModel.CanAnalysis :
                    (OrderAlgParam.IsTimeAnalysis ? OrderAnalysisModel.TimeAnalysis : OrderAnalysisModel.None));
                MiddleParam.DealStep = OrderDealStep.DealCanSpeed;
                MiddleParam.WillDealSpeedValue = -1;
                MiddleParam.SerialDataCount = 0;
                MiddleParam.SerialDataIndex = 0;
                MiddleParam.Postion = 0;
                MiddleParam.LastSerialXData = -1;
                MiddleParam.LastSerialXPosition = -1;
                MiddleParam.EffectiveSpeedValue = -1.0f;
                MiddleParam.EffectiveTime = -1.0f;
                MiddleParam.WillSpeedTime = -1;
            }
        }

        public virtual void SetWrapInfo(OrderMiddleParam resultParam)
        {
            // Block length is the resampling count times nStep plus the 500 OFFSETPOINTS that
            // ReadData drops, rounded up: 16 * 8 * 2 * 16 + 500 = 4596.
            double dCurrentDataCount = OrderAlgParam.OrderUpLimit * OrderAlgParam.OrderResolution * 2 * resultParam.nStep+ 500;
            m_BlockProcess.SetPos(0, resultParam.Postion);
            m_BlockProcess.SetWrapInfo((int)(dCurrentDataCount == (int)dCurrentDataCount ? dCurrentDataCount : dCurrentDataCount + 1), 0, 1, true);
            MiddleParam = resultParam;
        }

        public virtual void ParallDeal()
        {
            if (m_Signals == null || m_Signals.Count == 0)
                return;
            // Without a virtual rennelia, the speed stage must already have set DealTimeSignal; with
            // one, the window is set here from the fixed speed.
            if (!OrderAlgParam.IsUseVirtualRenneliaValue)
            {
                if (MiddleParam == null || MiddleParam.DealStep != OrderDealStep.DealTimeSignal)
                    return;
            }
            // If no cycle is pending, SetWrapInfoByVirSpeed places the next window and sets
            // DealTimeSignal, so processing goes on within this same call.
            if (OrderAlgParam.IsUseVirtualRenneliaValue)
            {
                if (MiddleParam == null || MiddleParam.DealStep != OrderDealStep.DealTimeSignal)
                {
                    SetWrapInfoByVirSpeed();
                }
            }
            if (MiddleParam != null && MiddleParam.DealStep == OrderDealStep.DealTimeSignal)
            {
                List<OrderMiddleParam> data;
                List<OrderAlgorithm> algs;
                if (this.ReadData(out data, out algs))
                {

                    int algCount = algs.Count;
                    // data[F] was cloned for algs[F] in ReadData, so the pairing holds whatever
                    // order the iterations run in.
                    Parallel.For(0, algCount, delegate (int F)
                    {//因为算法里面有动态修改类参数的所以这里必须按照次序取
                        if (algs.Count > F && data.Count > F)
                            algs[F].CalData(data[F]);
                    });
                    for (int iAlgIndex = 0; iAlgIndex < algs.Count; iAlgIndex++)
                    {
                        algs[iAlgIndex].FireEvent();
                    }
                    if (algs.Count > 0)
                    {
                        algs[0].SendResultData();
                    }
                    // Converts the newest buffered sample position to seconds for the next
                    // window's start.
                    if (m_Signals[0].IsRealTime() && (!IsNewOrder))
                    {
                        MiddleParam.WillSpeedTime = m_Signals.Max(F => F.GetSerialBufferEndPos()) / m_Signals[0].GetSampleFreq();
                    }
                    MiddleParam.DealStep = OrderDealStep.DealFinish;
                    MiddleParam.IsCurrentCycOver = false;

                }
                else
                {
                    MiddleParam.IsCurrentCycOver = true;
                }
            }

        }

        protected bool ReadData(out List<OrderMiddleParam> data, out List<OrderAlgorithm> algs)
        {
            data = null;
            algs = null;
            // When no block is ready both out lists stay null, so callers must check the result
            // before touching them.
            int nBlockDataCount = m_BlockProcess.ProcessData();
            if (nBlockDataCount == 0)
            {
                return false;
            }

            algs = new List<OrderAlgorithm>();
            data = new List<OrderMiddleParam>();
            for (int nSignalIndex = 0; nSignalIndex < m_Signals.Count; nSignalIndex++)
            {
                OrderAlgorithm alg = m_Algorithm[nSignalIndex];
                Signal bufSignal = m_Signals[nSignalIndex];
                List<float[]> yArrays = new List<float[]>();
                m_BlockProcess.GetBlockData(bufSignal, out yArrays);

                if (yArrays.Count > 0)
                {
                    algs.Add(alg);
                    MiddleParam.DealStep = OrderDealStep.DealFinish;
                    int iLevelCountPerCyc = this.OrderAlgParam.OrderUpLimit * this.OrderAlgParam.OrderResolution * 2;
                    OrderMiddleParam clone = MiddleParam.Clone();
                    // Redesigns the filter for this clone's EffectiveSpeedValue, so the cutoff
                    // follows the current speed.
                    DesignFilter(clone.EffectiveSpeedValue);
                    float[] yFilterArray = null;
                    float[] yArray = yArrays[0];
                    // Without designed numerator coefficients the raw block is used unfiltered.
                    if (this.m_FilterUser.m_pUseFilter != null && this.m_FilterUser.m_pUseFilter.GetNumerator() != null)
                    {
                        if (yFilterArray == null || yFilterArray.Length != yArray.Length)
                        {
                            yFilterArray = new float[yArray.Length];
                        }
                        this.m_FilterUser.FilterData(this.m_FilterUser.m_pUseFilter.GetNumerator(), this.m_FilterUser.m_pUseFilter.GetDenominator(), yArray, 0, ref yFilterArray, yArray.Length);
                    }
                    else
                    {
                        yFilterArray = yArray;
                    }
                    float[] yFilterArray1 = null;
                    // Drops the first OFFSETPOINTS filtered samples, so a 4596-point block keeps
                    // 4096; a block of 500 or fewer ends the whole read with false.
                    if (yArray.Length > OFFSETPOINTS)
                    {
                        yFilterArray1 = new float[yArray.Length - OFFSETPOINTS];
                        System.Array.ConstrainedCopy(yFilterArray,
                        OFFSETPOINTS, yFilterArray1, 0, yFilterArray1.Length);
                    }
                    else
                    {
                        return false;
                    }
                        OrderAlgorithmHelper.SetCycleData(yFilterArray1, alg);
                        // Resampled into TmpDataBuffer at nStep and capped at iLevelCountPerCyc
                        // points.
                        clone.SerialDataCount = OrderAlgorithmHelper.GetReampData(yFilterArray1, MiddleParam.nStep, iLevelCountPerCyc, alg, MiddleParam.EffectiveTime);
                        data.Add(clone);
                }
            }
            return true;
        }

        /// <summary>
        /// Moves the analysis window forward using the configured speed instead of a measured
        /// rennelia.
        /// </summary>
        private void SetWrapInfoByVirSpeed()
        {
            if (m_Signals == null || m_Signals.Count == 0)
                return;

            if (MiddleParam == null)
            {
                MiddleParam = new Algorithm.OrderMiddleParam();
                MiddleParam.WillSpeedTime = 0;
                MiddleParam.EffectiveTime = 0;
                MiddleParam.Postion = 0;
            }

            float fltSampFreq = m_Signals[0].GetSampleFreq();
            // EffectiveSpeedValue -1 is the ParamClear sentinel that marks the first window.
            bool IsFirst = MiddleParam.EffectiveSpeedValue == -1.0f;
            // Speed comes from configuration: SpeedNormal for Hz orders, CanValue otherwise.
            MiddleParam.WillDealSpeedValue = IsHzOrder ? OrderAlgParam.SpeedNormal : OrderAlgParam.CanValue;
            MiddleParam.EffectiveSpeedValue = MiddleParam.WillDealSpeedValue;
            MiddleParam.AnalysisModel = OrderAnalysisModel.None;
            MiddleParam.DealStep = OrderDealStep.DealTimeSignal;
            MiddleParam.nStep = OrderAlgorithmHelper.GetResampleStep(OrderAlgParam.OrderUpLimit, fltSampFreq, MiddleParam.EffectiveSpeedValue);
            // Window length in samples before the OFFSETPOINTS margin, e.g. 4096; StepSpan is
            // TimeSpan in samples, e.g. 0.5 s * 25600 Hz = 12800.
            int dCurrentDataCount = (int)(OrderAlgParam.OrderUpLimit * OrderAlgParam.OrderResolution * 2 * MiddleParam.nStep);
            long StepSpan = (long)(OrderAlgParam.TimeSpan * fltSampFreq);
            if (!IsFirst)
            {
                // For time analysis with a window shorter than TimeSpan, each window starts
                // StepSpan after the previous start (0, 12800, 25600); otherwise it starts where
                // the previous window ended.
                if (OrderAlgParam.IsTimeAnalysis && dCurrentDataCount < StepSpan)
                {
                    MiddleParam.Postion += StepSpan;
                }
                else
                {
                    MiddleParam.Postion = MiddleParam.LastSerialXPosition;
                }

            }
            else
            {
                MiddleParam.Postion = 0;
            }
            // Window end in samples, stored for the next advance and converted to seconds for
            // WillSpeedTime.
            MiddleParam.LastSerialXPosition = (int)(MiddleParam.Postion + dCurrentDataCount);


            MiddleParam.WillSpeedTime = MiddleParam.LastSerialXPosition / fltSampFreq;
            // A virtual call, so a derived class's SetWrapInfo receives the new window.
            SetWrapInfo(MiddleParam);
        }
    }
}
