/*
 * Drives a state machine that finds the start point of an order analysis and then collects a
 * fixed-length, resampled series of samples from that point. Update is called with each incoming
 * signal, and resultParam.DealStep picks the handler: a speed or time search on type-18 signals, a
 * key-pulse search on type-50 signals, then data collection on signals of types 1, 2, 6 or 7. When
 * IsUseCanValue is set, the search and pulse steps are skipped and CanValue becomes the reference
 * speed. Every step reads and writes resultParam, while processData holds the read position and
 * blockData the block buffering for collection. algorithParam and processData must be assigned
 * before ResetParam, which sets the starting state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace Algorithm
{
    public class OrderAlgorithmHelper
    {
        /// <summary>
        /// Shared state of the state machine; Update returns this same instance on every call, so
        /// callers see it change from call to call.
        /// </summary>
        internal OrderResultParam resultParam = new OrderResultParam();
        /// <summary>
        /// Configuration read by every step; it must be set before ResetParam or ParamClear, which
        /// dereference it.
        /// </summary>
        public OrderAlgorithmParam algorithParam;
        /// <summary>
        /// Tracks how far the time-signal buffer has been read; CanValueDeal and PhaseDeal move it
        /// to the analysis start, and GetTimeSignalData advances it after each read.
        /// </summary>
        public ProcessData processData;
        /// <summary>
        /// Cuts incoming samples into blocks sized so that one block, once resampled, can fill
        /// SerialData.
        /// </summary>
        public OverlapBlockData blockData = new OverlapBlockData();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetParam(bool isOnline, float sampleFreq)
        {
            // -1 means no effective start point yet; CanValueDeal and AnalysisModeDeal test these
            // values to tell a first pass from a later one.
            resultParam.EffectiveCanSpeed = -1;
            resultParam.EffectiveTime = -1;
            resultParam.Time = -1;

            ParamClear();
            // Without a fixed CanValue the block size depends on the speed that PhaseDeal later
            // finds, so only the single-block flag is set here.
            if (!algorithParam.IsUseCanValue)
            {
                blockData.OnlyOneBlockData = true;
                return;
            }
            blockData.OnlyOneBlockData = false;

            // Output length of the series, for example OrderUpLimit 20 and OrderResolution 4 give
            // 160 points.
            long newYLineCount = algorithParam.OrderUpLimit * algorithParam.OrderResolution * 2;
            resultParam.nStep = GetResampleStep(algorithParam.OrderUpLimit, sampleFreq, algorithParam.CanValue);
            // Raw samples needed to produce those points at step nStep; 160 points at step 5.12
            // need 819.2 samples.
            double maxBlockCount = newYLineCount * resultParam.nStep;
            blockData.ReSet();

            if (isOnline)
            {
                // The ternary plus the int cast rounds up, so 819.2 becomes 820.2 and truncates to
                // 820, while a whole 819 stays 819. Online signals use LockCountRemovePreCount and
                // offline ones LockCount.
                blockData.SetWrapInfo( 
                    (int)(maxBlockCount % 1 == 0 ? maxBlockCount : maxBlockCount + 1), 
                    0, (int)eOverlapBlockOption.LockCountRemovePreCount);
            }
            else
            {
                blockData.SetWrapInfo(
                    (int)(maxBlockCount % 1 == 0 ? maxBlockCount : maxBlockCount + 1), 
                    0, (int)eOverlapBlockOption.LockCount);
            }
        }

        /// <summary>
        /// Restarts the search at DealCanSpeed and drops any collected series, but keeps
        /// EffectiveCanSpeed, EffectiveTime and Time, so a later search continues after the last
        /// point found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ParamClear()
        {
            resultParam.CanSpeed = -1;

            resultParam.Postion = 0;
            resultParam.SerialData = null;
            resultParam.SerialDataIndex = 0;
            // Both flags give Both, one flag gives its own mode, and neither gives None;
            // AnalysisModeValidate runs both searches for None because it only excludes Time or
            // CanSpeed.
            resultParam.AnalysisModel = this.algorithParam.IsCanAnalysis && this.algorithParam.IsTimeAnalysis ? OrderAnalysisModel.Both : this.algorithParam.IsCanAnalysis ? OrderAnalysisModel.CanSpeed :
                this.algorithParam.IsTimeAnalysis ? OrderAnalysisModel.Time : OrderAnalysisModel.None;
            resultParam.DealStep = OrderDealStep.DealCanSpeed;
        }

        /// <summary>
        /// Dispatches each signal on its type and the current DealStep, then returns the shared
        /// result, whose DealStep reads DealFinish once a full series is ready.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OrderResultParam Update(Signal signal)
        {
            // A finished series counts as consumed on the next call, and the cycle restarts at the
            // search step.
            if (resultParam.DealStep == OrderDealStep.DealFinish)
            {
                resultParam.DealStep = OrderDealStep.DealCanSpeed;
            }
            // With a fixed CanValue only these signal types matter: CanValueDeal sets the start
            // once, and then this call and later calls collect data.
            if (algorithParam.IsUseCanValue && ValidationSignalType(signal))
            {
                if (resultParam.DealStep != OrderDealStep.DealTimeSignal)
                {
                    CanValueDeal(signal);
                }
                // Tested again instead of using else because CanValueDeal has just switched to
                // DealTimeSignal, so collection starts in the same call.
                if (resultParam.DealStep == OrderDealStep.DealTimeSignal)
                {
                    GetTimeSignalData(signal);
                }
                return resultParam;
            }

            // A signal whose type does not match the current step is ignored and the result is
            // returned unchanged.
            if (signal.GetSignalType() == 18 && (resultParam.DealStep == OrderDealStep.DealCanSpeed || resultParam.DealStep == OrderDealStep.DealFinish))
            {
                AnalysisModeDeal(signal, resultParam.AnalysisModel);
            }
            else if (signal.GetSignalType() == 50 && resultParam.DealStep == OrderDealStep.DealPhase)
            {
                PhaseDeal(signal);
            }
            else if (ValidationSignalType(signal) && resultParam.DealStep == OrderDealStep.DealTimeSignal)
            {
                GetTimeSignalData(signal);
            }
            return resultParam;
        }

        /// <summary>
        /// Runs the search and moves to DealPhase on success. The first search reads only the
        /// latest point; once an effective point exists it reads the latest three, which gives the
        /// filters in GetModelInfoBySpeed more candidates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AnalysisModeDeal(Signal signal, OrderAnalysisModel mode)
        {
            bool bRet = false;
            if (resultParam.EffectiveCanSpeed != -1 || resultParam.EffectiveTime != -1)
            {
                bRet = AnalysisModeValidate(signal, mode, 3);
            }
            else
            {
                bRet = AnalysisModeValidate(signal, mode, 1);
            }
            if (bRet)
            {
                // Overrides the DealCanSpeed that AnalysisModeValidate sets on success, so the
                // order of these two assignments matters.
                resultParam.DealStep = OrderDealStep.DealPhase;
            }
            return bRet;
        }

        /// <summary>
        /// Searches the signal from resultParam.Time up to the end of its buffer for a point that
        /// passes the speed or time criteria, and returns true when one is found. A result of -1
        /// means not found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AnalysisModeValidate(Signal signal, OrderAnalysisModel mode, int length)
        {
            bool analysisEnd = false;
            float analysisSpeedResult = -1;
            float analysisTimeResult = -1;
            List<STATDATA> dataList;
            if (signal == null)
            {
                return false;
            }
            bool isRealTime = signal.IsRealTime();
            // End of available data in seconds: serial buffers give the end sample position
            // divided by the sample rate, e.g. 20480 / 10240 = 2 s, and statistic buffers give
            // their max time.
            double end = signal.IsTimeSerial() ? signal.GetSerialBufferEndPos() / signal.GetSampleFreq() : signal.GetStatBufferMaxTime();
            float interval = 1 / signal.GetSampleFreq();
            // A Time of -1 means no earlier search, so checking starts at 0.
            double checkTime = resultParam.Time == -1 ? 0 : resultParam.Time;

            while (checkTime <= end)
            {
                if (signal.IsStatSerial() == true)
                {
                    signal.GetLastStatData(length, out dataList);
                }
                else
                {
                    dataList = GetTimeSerialData(signal, length);
                }

                if (dataList != null && dataList.Count > 0)
                {
                    // Points at or before checkTime were already examined and are dropped, so no
                    // point is accepted twice.
                    dataList.RemoveAll(delegate(STATDATA data)
                    {
                        return data.time <= checkTime;
                    });
                }

                // checkTime moves to the newest remaining point or, when none remain, forward by
                // length sample intervals, e.g. 3 / 10240 s.
                if (dataList.Count > 0)
                {
                    checkTime = dataList[dataList.Count - 1].time;
                }
                else
                {
                    checkTime += length * interval;
                }

                // The speed search runs unless the mode is Time; the time search runs only when
                // the mode is not CanSpeed and the speed search found nothing.
                if (mode != OrderAnalysisModel.Time)
                {
                    GetModelInfoBySpeed(dataList, out analysisTimeResult, out analysisSpeedResult);
                }
                if (mode != OrderAnalysisModel.CanSpeed && analysisTimeResult == -1 && analysisSpeedResult == -1)
                {
                    GetModeInfoByTime(dataList, out analysisTimeResult, out analysisSpeedResult);
                }

                if (analysisSpeedResult >= 0 && analysisTimeResult >= 0)
                {
                    analysisEnd = true;
                    break;
                }
                // Real-time signals are checked once per call; otherwise the loop ends as soon as
                // neither search yields a result.
                if (isRealTime || analysisSpeedResult < 0 && analysisTimeResult < 0)
                {
                    break;
                }
            }

            if (analysisSpeedResult >= 0 && analysisTimeResult >= 0)
            {
                resultParam.CanSpeed = analysisSpeedResult;
                this.resultParam.Time = analysisTimeResult;
                resultParam.DealStep = OrderDealStep.DealCanSpeed;
            }
            else
            {
                // On failure Time moves to the buffer end, so the next call resumes there instead
                // of checking old data again.
                resultParam.Time = (float)end;
            }
            return analysisEnd;
        }

        /// <summary>
        /// Turns the last count samples of a serial signal into STATDATA points holding sample time
        /// and value, so both searches treat serial and statistic signals alike. Returns an empty
        /// list when nothing can be read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<STATDATA> GetTimeSerialData(Signal renneliaSignal, int count)
        {
            float[] yData = null;
            float[] xData = null;
            List<STATDATA> dataList = new List<STATDATA>();
            if (!GetSerialData(renneliaSignal, ref yData, ref xData, count))
            {
                return dataList;
            }
            bool isSpeed = ZalneBex.AlgoUtil.IsSpeed(renneliaSignal);
            for (int i = 0; i < yData.Length; i++)
            {
                STATDATA data = new STATDATA();
                data.time = xData[i];
                // Non-speed rennelia values are multiplied by 60, a per-second to per-minute
                // conversion.
                data.statValue = isSpeed ? yData[i] : yData[i] * 60;
                dataList.Add(data);
            }
            return dataList;
        }

        /// <summary>
        /// Reads the last count samples of the newest buffer range into yData and xData. A range at
        /// total position 1000 holding 500 samples with count 3 reads positions 1497 to 1499. When
        /// count is negative or the range holds fewer samples, the whole range is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool GetSerialData(Signal signal, ref float[] yData, ref float[] xData, int count)
        {
            if (signal == null)
            {
                return false;
            }
            if (count == 0)
            {
                return false;
            }
            // Only the last range is used; earlier ranges are ignored.
            List<DATAPOS> posList = signal.GetBufferDataRange();
            if (posList.Count == 0)
            {
                return false;
            }
            long start = posList[posList.Count - 1].nTotalDataPos;
            long lastCount = posList[posList.Count - 1].nPerDataCount;
            if (lastCount == 0)
            {
                return false;
            }
            if (count > 0 && lastCount >= count)
            {
                start += lastCount - count;
            }
            else
            {
                count = (int)lastCount;
            }

            // A read that returns 0 is reported as failure.
            if (signal.ReadSerialDataFromBuffer(signal.GetBufferIntantIndex(), start, count, ref yData, ref xData, true) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Picks a point by speed, putting its time in xValue and its speed in yValue; both stay -1
        /// when nothing qualifies. The list is copied first, so the removals below leave the
        /// caller's list intact.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetModelInfoBySpeed(List<STATDATA> dataList, out float xValue, out float yValue)
        {
            xValue = yValue = -1;
            int good = -1;
            float deltaSpeed = 0;

            List<STATDATA> statList = new List<STATDATA>();
            dataList.ForEach(delegate(STATDATA item)
            {
                statList.Add(item);
            });

            // Once an effective point exists, candidates are judged against EffectiveCanSpeed;
            // before that, the first point inside the limits is taken.
            if (resultParam.EffectiveCanSpeed != -1)
            {
                if (algorithParam.CanUpLimit != -1 && algorithParam.CanDownLimit != -1)
                {
                    // Drops points moving against CanSpeedStatus (a rise when Down, a fall when
                    // Up), points older than Time, and points whose change from EffectiveCanSpeed
                    // is above ThresholdValue or below CanSpeedSpan. With effective 1000,
                    // threshold 500, span 100 and status Up: 1050 is dropped, 1200 kept, 1600
                    // dropped.
                    statList.RemoveAll(delegate(STATDATA data)
                    {
                        float deltaValue = data.statValue - resultParam.EffectiveCanSpeed;
                        return algorithParam.CanSpeedStatus == SpeedStatus.Down && deltaValue > 0
                            || algorithParam.CanSpeedStatus == SpeedStatus.Up && deltaValue < 0
                            || data.time < resultParam.Time
                            || Math.Abs(deltaValue) > algorithParam.ThresholdValue
                            || Math.Abs(deltaValue) < algorithParam.CanSpeedSpan;
                    });
                    // good ends as the index of the last remaining point between CanDownLimit and
                    // CanUpLimit.
                    for (int i = 0; i < statList.Count; i++)
                    {
                        if (statList[i].statValue <= algorithParam.CanUpLimit && statList[i].statValue >= algorithParam.CanDownLimit)
                        {
                            if (deltaSpeed > Math.Abs(statList[i].statValue - resultParam.EffectiveCanSpeed))
                            {
                                deltaSpeed = Math.Abs(statList[i].statValue - resultParam.EffectiveCanSpeed);
                            }
                            good = i;
                        }
                    }
                }
                else
                {
                    // Without limits, points whose change is non-zero but below ThresholdValue are
                    // dropped, and the first remaining point is taken.
                    statList.RemoveAll(delegate(STATDATA data)
                    {
                        float deltaValue = data.statValue - resultParam.EffectiveCanSpeed;
                        return Math.Abs(deltaValue) > 0 && Math.Abs(deltaValue) < algorithParam.ThresholdValue;
                    });
                    good = statList.Count > 0 ? 0 : -1;
                }

                if (statList.Count > 0 && good >= 0)
                {
                    xValue = (float)statList[good].time;
                    yValue = statList[good].statValue;
                }
            }
            else
            {
                // Both limits at -1 turn the range check off.
                if (statList.Count > 0 && (statList[0].statValue <= algorithParam.CanUpLimit && statList[0].statValue >= algorithParam.CanDownLimit ||
                    algorithParam.CanUpLimit == -1 && algorithParam.CanDownLimit == -1))
                {
                    xValue = (float)statList[0].time;
                    yValue = statList[0].statValue;
                }
            }
        }

        /// <summary>
        /// Takes the first point as the time-based result. Once an effective point exists, points
        /// less than TimeSpan seconds after EffectiveTime or below PreCanSpeedDown are first
        /// removed from the caller's list in place; with EffectiveTime 10 and TimeSpan 5, a point
        /// at 14 s is dropped and one at 15 s kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetModeInfoByTime(List<STATDATA> statList, out float xValue, out float yValue)
        {
            xValue = yValue = -1;
            if (resultParam.EffectiveTime != -1)
            {
                statList.RemoveAll(delegate(STATDATA data)
                {
                    float deltaTime = (float)(data.time - resultParam.EffectiveTime);
                    return deltaTime - algorithParam.TimeSpan < 0 || data.statValue < algorithParam.PreCanSpeedDown;
                });
            }
            if (statList.Count > 0)
            {
                xValue = (float)statList[0].time;
                yValue = statList[0].statValue;
            }
        }

        /// <summary>
        /// Searches a window of KeyPhaseValidTime seconds, starting at resultParam.Time, for the
        /// first sample equal to 1 and makes it the analysis start. Time 2 s at 10240 Hz with a 0.5
        /// s window reads positions 20480 to 25599; a 1 at index 100 gives position 20580, about
        /// 2.0098 s.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PhaseDeal(Signal signal)
        {
            float startTime = (float)(resultParam.Time * signal.GetSampleFreq());
            long newStartPos = (long)startTime;
            newStartPos = newStartPos < 0 ? 0 : newStartPos;
            long newEndPos = newStartPos + (long)(algorithParam.KeyPhaseValidTime * signal.GetSampleFreq());
            int bufferIndex = signal.GetBufferIntantIndex();
            // A window of zero or negative length leaves nothing to read.
            if (newStartPos >= newEndPos)
            {
                return;
            }

            float[] data = null;
            float[] timeArray = null;
            signal.ReadSerialDataFromBuffer(bufferIndex, newStartPos, (int)(newEndPos - newStartPos), ref data, ref timeArray, true);

            int keyIndex = -1;
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == 1)
                {
                    keyIndex = i;
                    break;
                }
            }

            // With no pulse, the search restarts through ParamClear if the buffer already reaches
            // past the window; otherwise the same window is read again on a later type-50 signal.
            if (keyIndex == -1)
            {
                if (signal.GetSerialBufferEndPos() > newEndPos)
                {
                    ParamClear();
                }
                return;
            }

            // The speed found by the search becomes the reference speed for the resample step.
            resultParam.EffectiveCanSpeed = resultParam.CanSpeed;
            resultParam.Time = resultParam.EffectiveTime = (newStartPos + keyIndex) / signal.GetSampleFreq();
            resultParam.Postion = newStartPos + keyIndex;
            // Same length as in ResetParam: OrderUpLimit * OrderResolution * 2 points.
            resultParam.SerialData = new float[algorithParam.OrderUpLimit * algorithParam.OrderResolution * 2];
            resultParam.DealStep = OrderDealStep.DealTimeSignal;
            resultParam.SerialDataIndex = 0;

            // Moves the read position so collection starts at the pulse sample.
            processData.SetPosCount(bufferIndex, resultParam.Postion);
            resultParam.nStep = GetResampleStep(algorithParam.OrderUpLimit, signal.GetSampleFreq(), resultParam.EffectiveCanSpeed);
            double maxBlockCount = resultParam.SerialData.Length * resultParam.nStep;
            blockData.ReSet();
            // One block of ceil(points * step) raw samples covers the whole series, hence
            // OnlyOneRank.
            blockData.OnlyOneBlockData = true;
            blockData.SetWrapInfo((int)(maxBlockCount % 1 == 0 ? maxBlockCount : maxBlockCount + 1),
                0, (int)eOverlapBlockOption.OnlyOneRank);
        }

        /// <summary>
        /// Chooses the analysis start when the fixed CanValue is the reference speed, then sets up
        /// the series buffer, read position and block size in the same way as PhaseDeal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CanValueDeal(Signal signal)
        {
            bool isRealTime = signal.IsRealTime();
            bool isFirst = resultParam.EffectiveCanSpeed == -1 && resultParam.EffectiveTime == -1;
            long newYLineCount = algorithParam.OrderUpLimit * algorithParam.OrderResolution * 2;
            long nextStartPos = 0;
            // On the first pass a real-time signal starts newYLineCount samples before the buffer
            // end, so collection uses the latest data; in every other case it starts at 0.
            if (isFirst)
            {
                if (isRealTime && signal.GetSerialBufferEndPos() > newYLineCount)
                {
                    nextStartPos = signal.GetSerialBufferEndPos() - newYLineCount;
                }
            }
            else
            {
                // On later passes the start jumps to newYLineCount samples before the end if the
                // previous Time lies that far behind, else one sample past it. Time 1 s at 1000 Hz
                // is position 1000; with 160 points an end of 5000 gives 4840, and an end of 1100
                // gives 1001.
                float currBufferStartPos = (float)(resultParam.Time * signal.GetSampleFreq());
                float bufferEndPos = signal.GetSerialBufferEndPos();
                nextStartPos = (long)(currBufferStartPos + newYLineCount < bufferEndPos ? bufferEndPos - newYLineCount : currBufferStartPos + 1);
            }

            resultParam.EffectiveCanSpeed = algorithParam.CanValue;
            resultParam.Time = resultParam.EffectiveTime = (nextStartPos / signal.GetSampleFreq());
            resultParam.Postion = nextStartPos;
            resultParam.SerialData = new float[newYLineCount];

            resultParam.DealStep = OrderDealStep.DealTimeSignal;
            resultParam.SerialDataIndex = 0;
            processData.SetPosCount(signal.GetBufferIntantIndex(), resultParam.Postion);
            resultParam.nStep = GetResampleStep(algorithParam.OrderUpLimit, signal.GetSampleFreq(), resultParam.EffectiveCanSpeed);

            double maxBlockCount = resultParam.SerialData.Length * resultParam.nStep;
            blockData.ReSet();
            blockData.SetWrapInfo((int)(maxBlockCount % 1 == 0 ? maxBlockCount : maxBlockCount + 1), 0, (int)eOverlapBlockOption.OnlyOneRank);
        }

        /// <summary>
        /// Only signal types 1, 2, 6 and 7 are accepted for data collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ValidationSignalType(Signal signal)
        {
            int type = signal.GetSignalType();
            return type == 1 || type == 2
                || type == 6 || type == 7;
        }

        /// <summary>
        /// Reads newly arrived samples, cuts them into blocks with blockData, resamples the newest
        /// block by nStep and copies it into SerialData; once SerialData is full it marks
        /// DealFinish and records where the series ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetTimeSignalData(Signal signal)
        {
            List<DATAPOS> manageList;
            float[] data;
            int startIndex;
            int dealCount;
            long endPos;
            bool isReturn;

            // PhaseDeal or CanValueDeal allocate SerialData; an empty one means no start point is
            // set.
            if (resultParam.SerialData.Length <= 0)
            {
                return;
            }

            data = null;
            bool ret = processData.GetProcessData(signal, ref data, 0, out startIndex, out manageList, out isReturn, false);
            if (!ret)
            {
                return;
            }

            dealCount = 0;
            // Sums the sample counts of every range except the last and passes the total to
            // FillData with the last range's position and count.
            for (int i = 0; i < manageList.Count - 1; i++)
            {
                dealCount += (int)manageList[i].nPerDataCount;
            }

            int fillCount = blockData.FillData(manageList[manageList.Count - 1].nTotalDataPos, data,
                (int)manageList[manageList.Count - 1].nPerDataCount, dealCount);
            endPos = manageList[manageList.Count - 1].nTotalDataPos + manageList[manageList.Count - 1].nPerDataCount;
            // The read position moves on before the fill check, so samples read without completing
            // a block are not read again.
            processData.SetPosCount(startIndex, endPos);
            if (fillCount == 0)
            {
                return;
            }

            double resampleCount = 0;
            List<float[]> blockList = blockData.GetProcessBlockData();
            // Only the newest block is resampled, and GetReampData caps its output at
            // SerialData.Length points.
            float[] serialDataXYValue = GetReampData(blockList[blockList.Count - 1], resultParam.nStep,
                resultParam.SerialData.Length, ref resampleCount);

            Array.Copy(serialDataXYValue, 0, resultParam.SerialData, resultParam.SerialDataIndex, serialDataXYValue.Length);

            // The series is not full yet, so collection waits for more data.
            if (resultParam.SerialDataIndex + serialDataXYValue.Length < resultParam.SerialData.Length)
            {
                return;
            }

            // Offline, the end is the start plus the raw span of the series, ceil(points * nStep):
            // start 20580 with 160 points at step 5.12 gives 20580 + 820 = 21400. Real time keeps
            // the end of the last range read.
            if (!signal.IsRealTime())
            {
                double maxResampleCount = algorithParam.OrderUpLimit * algorithParam.OrderResolution * 2 * resultParam.nStep;
                endPos = resultParam.Postion + (long)(maxResampleCount % 1 == 0 ? maxResampleCount : maxResampleCount + 1);
            }
            resultParam.DealStep = OrderDealStep.DealFinish;
            resultParam.LastSerialXData = endPos / signal.GetSampleFreq();
            // Start of the series as a sample index.
            resultParam.LastSerialXPosition = (int)(resultParam.EffectiveTime * signal.GetSampleFreq());
            resultParam.SerialDataIndex = resultParam.SerialData.Length;
            // Time moves to the series end, so the next search starts after this series.
            resultParam.Time = resultParam.LastSerialXData;
        }

        /// <summary>
        /// Decimates yArray by taking the sample at floor(i * step) for each output, with at most
        /// count outputs; dealCount returns the raw samples spanned. 1000 samples at step 5.12 give
        /// 195 outputs from indexes 0, 5, 10, ..., 40, 46, ... and dealCount 998.4; with count 160
        /// output stops at 160 and dealCount is 819.2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float[] GetReampData(float[] yArray, double step, int count, ref double dealCount)
        {
            int resampleCount = (int)(yArray.Length / step);
            resampleCount = resampleCount > count ? count : resampleCount;
            dealCount = resampleCount * step;

            float[] yResampleArray = new float[resampleCount];
            for (int i = 0; i < resampleCount; i++)
            {
                yResampleArray[i] = yArray[(int)(i * step)];
            }
            return yResampleArray;
        }

        /// <summary>
        /// Returns the decimation step that leaves two samples per cycle of the highest order: the
        /// sample rate in per-minute units divided by fltRefSpeed * orderUpLimit * 2. 10240 Hz,
        /// speed 3000 and 20 orders give 614400 / 120000 = 5.12. A step below 1 becomes 1, and a
        /// product that is not positive gives 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetResampleStep(int orderUpLimit, float fltSampFreq, float fltRefSpeed)
        {
            double step = 1;
            double result;
            double dRpmPerMin = (float)60.0 * fltSampFreq;
            double fltMaxFreq = fltRefSpeed * orderUpLimit * 2;

            if (fltMaxFreq > 0.000000000000000001)
            {
                result = dRpmPerMin / fltMaxFreq;
                if (result < 1)
                {
                    step = 1;
                }
                else
                {
                    step = result;
                }
            }
            return step;
        }
    }
}
