// Written from its callers (OrderGroup, which creates it and drives it step by step, and RenneliaHelperEx and
// NewRenneliaHelper, which derive from it): no file holds it. Its steps follow the speed and key-phase search of the
// order library of AnalysisOrder (140, OrderAlgorithmHelper).
using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 转速信号处理：finds the next speed point to analyse (by speed change or by time span), then the key-phase pulse
    /// after it, and leaves in MiddleParam the sample position and resampling step of the block to analyse.
    /// </summary>
    public class RenneliaHelper : IRenneliaHelper
    {
        protected OrderMiddleParam resultParam;

        /// <summary>
        /// The newest speed read, against which the next jump is judged.
        /// </summary>
        protected float preSpeed = -1f;

        public IQuery m_IQuery { get; set; }

        public OrderGroup OrderGroup { get; set; }

        public OrderAlgorithmParam OrderAlgParam { get; set; }

        public OrderMiddleParam MiddleParam
        {
            get { return resultParam; }
            set { resultParam = value; }
        }

        /// <summary>
        /// 参数清除：the search restarts from the beginning, with no point analysed yet (-1).
        /// </summary>
        public virtual void ParamClear()
        {
            if (resultParam == null)
            {
                resultParam = new OrderMiddleParam();
            }
            resultParam.AnalysisModel = OrderAlgParam.IsCanAnalysis && OrderAlgParam.IsTimeAnalysis ? OrderAnalysisModel.Both : OrderAlgParam.IsCanAnalysis ? OrderAnalysisModel.CanSpeed :
                OrderAlgParam.IsTimeAnalysis ? OrderAnalysisModel.Time : OrderAnalysisModel.None;
            resultParam.DealStep = OrderDealStep.DealCanSpeed;
            resultParam.WillDealSpeedValue = -1f;
            resultParam.WillSpeedTime = -1;
            resultParam.EffectiveSpeedValue = -1f;
            resultParam.EffectiveTime = -1;
            resultParam.Postion = 0;
            resultParam.SerialDataIndex = 0;
            resultParam.LastSerialXData = -1;
            resultParam.LastSerialXPosition = -1;
            resultParam.IsSunddenSpeed = false;
            preSpeed = -1f;
        }

        /// <summary>
        /// 分析模式处理：one point is read before the first analysis, three afterwards; a point found moves on to the
        /// key phase.
        /// </summary>
        public virtual bool AnalysisModeDeal(Signal signal, OrderAnalysisModel mode)
        {
            float suddenTime;
            int length = resultParam.EffectiveSpeedValue == -1f && resultParam.EffectiveTime == -1 ? 1 : 3;
            bool bValidate = AnalysisModeValidate(signal, mode, length, out suddenTime);
            if (bValidate)
            {
                resultParam.DealStep = OrderDealStep.DealPhase;
            }
            return bValidate;
        }

        /// <summary>
        /// 键相处理：the first pulse (value 1) within KeyPhaseValidTime seconds of the speed point starts the block.
        /// Without a key-phase signal the speed point itself starts it. A window fully read without a pulse sends the
        /// search back to the speed step.
        /// </summary>
        public virtual bool PhaseDeal(Signal signal)
        {
            float freq = signal != null ? signal.GetSampleFreq() : OrderGroup.SampFreq;
            if (freq <= 0)
            {
                return false;
            }
            long startPos = (long)(resultParam.WillSpeedTime * freq);
            startPos = startPos < 0 ? 0 : startPos;
            long keyPos = startPos;
            if (signal != null)
            {
                long endPos = startPos + (long)(OrderAlgParam.KeyPhaseValidTime * freq);
                if (startPos >= endPos)
                {
                    return false;
                }
                // only what is buffered of the window is searched
                long readEnd = Math.Min(endPos, signal.GetSerialBufferEndPos());
                float[] data = null;
                float[] time = null;
                if (readEnd > startPos)
                {
                    signal.ReadSerialDataFromBuffer(signal.GetBufferIntantIndex(), startPos, readEnd - startPos, ref data, ref time, true);
                }
                int keyIndex = data == null ? -1 : Array.IndexOf(data, 1f);
                if (keyIndex == -1)
                {
                    if (signal.GetSerialBufferEndPos() > endPos)
                    {
                        resultParam.DealStep = OrderDealStep.DealCanSpeed;
                    }
                    return false;
                }
                keyPos = startPos + keyIndex;
            }

            resultParam.EffectiveSpeedValue = resultParam.WillDealSpeedValue;
            resultParam.EffectiveTime = keyPos / freq;
            resultParam.Postion = keyPos;
            resultParam.nStep = OrderAlgorithmHelper.GetResampleStep(OrderAlgParam.OrderUpLimit, freq, resultParam.EffectiveSpeedValue);
            resultParam.LastSerialXPosition = keyPos + (long)Math.Ceiling(OrderAlgParam.OrderUpLimit * OrderAlgParam.OrderResolution * 2 * resultParam.nStep);
            resultParam.SerialDataIndex = 0;
            resultParam.DealStep = OrderDealStep.DealTimeSignal;
            return true;
        }

        /// <summary>
        /// 处理信号：scans the speed data after the scheduled time for a point by speed and/or by time; a point found is
        /// stored as the one to deal with.
        /// </summary>
        protected virtual bool AnalysisModeValidate(Signal signal, OrderAnalysisModel mode, int length, out float suddenTime)
        {
            bool bValidate = false;
            suddenTime = 0f;
            if (signal == null)
            {
                return false;
            }
            float dealTimeValue = -1f;
            float dealSpeedValue = -1f;
            bool isRealTime = signal.IsRealTime();
            double endTime = signal.IsTimeSerial() ? signal.GetSerialBufferEndPos() / signal.GetSampleFreq() : signal.GetStatBufferMaxTime();
            float per = 1.0f / signal.GetSampleFreq();
            for (double dealStatTime = resultParam.WillSpeedTime == -1 ? 0 : resultParam.WillSpeedTime; dealStatTime <= endTime;)
            {
                List<STATDATA> dataList;
                if (signal.IsStatSerial())
                {
                    signal.GetLastStatData(length, out dataList);
                }
                else
                {
                    dataList = GetTimeSerialData(signal, length);
                }
                dataList = dataList ?? new List<STATDATA>();
                double checkedTime = dealStatTime;
                dataList.RemoveAll(data => data.time <= checkedTime);
                if (dataList.Count == 0)
                {
                    break;
                }
                dealStatTime = dataList[dataList.Count - 1].time;

                dealTimeValue = dealSpeedValue = -1f;
                if (mode != OrderAnalysisModel.Time)
                {
                    GetModelInfoBySpeed(dataList, out dealTimeValue, out dealSpeedValue);
                }
                if (mode != OrderAnalysisModel.CanSpeed && dealTimeValue == -1f && dealSpeedValue == -1f)
                {
                    GetModeInfoByTime(dataList, out dealTimeValue, out dealSpeedValue);
                }
                suddenTime = dealTimeValue;
                if (dealSpeedValue >= 0 && dealTimeValue >= 0 && resultParam.WillSpeedTime <= dealTimeValue)
                {
                    bValidate = true;
                    break;
                }
                if (isRealTime || dealSpeedValue < 0 && dealTimeValue < 0)
                {
                    break;
                }
            }
            if (dealSpeedValue >= 0 && dealTimeValue >= 0)
            {
                resultParam.WillDealSpeedValue = dealSpeedValue;
                resultParam.WillSpeedTime = dealTimeValue;
                resultParam.DealStep = OrderDealStep.DealCanSpeed;
            }
            return bValidate;
        }

        /// <summary>
        /// The newest count samples of the speed signal's last buffered block as (time, speed); a frequency (not a
        /// speed) signal is turned into rpm.
        /// </summary>
        protected virtual List<STATDATA> GetTimeSerialData(Signal renneliaSignal, int count)
        {
            List<STATDATA> dataList = new List<STATDATA>();
            List<DATAPOS> posList = renneliaSignal.GetBufferDataRange();
            if (count == 0 || posList.Count == 0 || posList[posList.Count - 1].nPerDataCount == 0)
            {
                return dataList;
            }
            long start = posList[posList.Count - 1].nTotalDataPos;
            long lastCount = posList[posList.Count - 1].nPerDataCount;
            if (count > 0 && lastCount >= count)
            {
                start += lastCount - count;
            }
            else
            {
                count = (int)lastCount;
            }
            float[] yData = null;
            float[] xData = null;
            if (renneliaSignal.ReadSerialDataFromBuffer(renneliaSignal.GetBufferIntantIndex(), start, count, ref yData, ref xData, true) == 0)
            {
                return dataList;
            }
            bool isSpeed = ZalneBex.AlgoUtil.IsSpeed(renneliaSignal);
            for (int i = 0; i < yData.Length; i++)
            {
                STATDATA data = new STATDATA();
                data.time = xData[i];
                data.statValue = isSpeed ? yData[i] : yData[i] * 60;
                dataList.Add(data);
            }
            return dataList;
        }

        /// <summary>
        /// 通过转速：the first point inside the speed limits; after the first analysis, a point that moved by at
        /// least the speed span (and not past the threshold) in the set direction.
        /// </summary>
        protected virtual void GetModelInfoBySpeed(List<STATDATA> dataList, out float xValue, out float yValue)
        {
            xValue = yValue = -1f;
            List<STATDATA> statList = new List<STATDATA>(dataList);
            bool limited = OrderAlgParam.CanUpLimit != -1 && OrderAlgParam.CanDownLimit != -1;
            if (resultParam.EffectiveSpeedValue != -1f)
            {
                statList.RemoveAll(data =>
                {
                    float delta = data.statValue - resultParam.EffectiveSpeedValue;
                    return OrderAlgParam.CanSpeedStatus == SpeedStatus.Down && delta > 0
                        || OrderAlgParam.CanSpeedStatus == SpeedStatus.Up && delta < 0
                        || data.time < resultParam.WillSpeedTime
                        || Math.Abs(delta) > OrderAlgParam.GetThresholdValue()
                        || Math.Abs(delta) < OrderAlgParam.CanSpeedSpan;
                });
            }
            int index = statList.FindIndex(data => !limited
                || data.statValue <= OrderAlgParam.CanUpLimit && data.statValue >= OrderAlgParam.CanDownLimit);
            if (index >= 0)
            {
                xValue = (float)statList[index].time;
                yValue = statList[index].statValue;
            }
            if (dataList.Count > 0)
            {
                preSpeed = dataList[dataList.Count - 1].statValue;
            }
        }

        /// <summary>
        /// 通过时间：after the first analysis, the first point at least TimeSpan seconds later and not below
        /// PreCanSpeedDown.
        /// </summary>
        protected virtual void GetModeInfoByTime(List<STATDATA> dataList, out float xValue, out float yValue)
        {
            xValue = yValue = -1f;
            if (resultParam.EffectiveTime != -1)
            {
                dataList.RemoveAll(data => data.time - resultParam.EffectiveTime < OrderAlgParam.TimeSpan
                    || data.statValue < OrderAlgParam.PreCanSpeedDown);
            }
            if (dataList.Count > 0)
            {
                xValue = (float)dataList[0].time;
                yValue = dataList[0].statValue;
            }
        }
    }
}
