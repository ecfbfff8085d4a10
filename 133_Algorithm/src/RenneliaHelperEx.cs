/*
 * Drives the search for the next speed point in order analysis, with an extra coast-down path for
 * sudden drops in speed. AnalysisModeDeal calls AnalysisModeValidate, which pulls recent speed
 * samples. It first checks whether most of them fall below SpeedLow; if not, it picks a point by
 * speed, by time or both, depending on the mode. A sudden drop hands over to DealSunddenSpeed,
 * which stops following measured speed and instead advances a virtual time block by block at
 * SpeedNormal; otherwise the next step is phase handling. State passes through MiddleParam and the
 * three fields below, which ParamClear resets.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 转速信号处理
    /// </summary>
    public class RenneliaHelperEx : RenneliaHelper
    {
        /// <summary>
        /// When true, the next DealSunddenSpeed restarts the virtual time at the detected drop
        /// time; it is set on every state change and by ParamClear.
        /// </summary>
        private bool m_bResetSundSpeed = true;
        /// <summary>
        /// Current sudden-drop state, changed only through ChangeSunddenSpeedStatus or ParamClear.
        /// </summary>
        private bool m_IsSunddenSpeed = false;
        /// <summary>
        /// Virtual time that DealSunddenSpeed advances per block; multiplied by the sample
        /// frequency it gives the buffer position.
        /// </summary>
        private double m_VirRenneliaOrderTime = 0;

        /// <summary>
        /// 分析模式处理
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public override bool AnalysisModeDeal(Signal signal, OrderAnalysisModel mode)
        {
            bool bValidate = false;
            // MiddleParam is created on first use so the checks below can read it.
            if (MiddleParam == null)
            {
                MiddleParam = new OrderMiddleParam();
            }
            float suddenTime = 0f;
            // Before any effective speed or time exists, one sample is read per pass; after that,
            // three.
            if (MiddleParam.EffectiveSpeedValue == -1f 
                && MiddleParam.EffectiveTime == -1f)
            {
                bValidate = AnalysisModeValidate(signal, mode, 1, out suddenTime);
            }
            else
            {
                bValidate = AnalysisModeValidate(signal, mode, 3, out suddenTime);
            }

            // Runs on every call, whether or not a point is found.
            OrderGroup.WriteProduceOrderResultTime();
            if (bValidate)
            {
                // AnalysisModeValidate has already set DealStep to DealCanSpeed; both branches
                // here overwrite it, with DealTimeSignal through DealSunddenSpeed or with
                // DealPhase.
                if (m_IsSunddenSpeed)
                {
                    // 突变处理
                    DealSunddenSpeed(signal, suddenTime);
                }
                else
                {
                    MiddleParam.DealStep = OrderDealStep.DealPhase;
                }
            }

            return bValidate;
        }

        /// <summary>
        /// 参数清除
        /// </summary>
        public override void ParamClear()
        {
            base.ParamClear();

            m_IsSunddenSpeed = false;
            m_bResetSundSpeed = true;
            m_VirRenneliaOrderTime = 0;
        }

        /// <summary>
        /// 改变突变标志
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="status"></param>
        protected void ChangeSunddenSpeedStatus(Signal signal, bool status)
        {
            // Only real transitions are reported, and each one re-arms the virtual-time reset.
            if (status == m_IsSunddenSpeed)
            {
                return;
            }
            m_IsSunddenSpeed = status;
            m_bResetSundSpeed = true;
            // Machine and channel IDs are passed one higher than the signal reports them.
            SuddenSpeed.WriteSuddenSpeed(m_IQuery,
                signal.GetMachineID() + 1, 
                signal.GetMacChnID() + 1, 
                m_IsSunddenSpeed);
        }

        /// <summary>
        /// 处理信号
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>        
        protected override bool AnalysisModeValidate(Signal signal, OrderAnalysisModel mode, int length, out float suddenTime)
        {
            bool bValidate = false;
            suddenTime = 0f;

            if (null != signal)
            {
                float dealTimeValue = -1f;
                float dealSpeedValue = -1f;
                List<STATDATA> dataList;

                bool isRealTime = signal.IsRealTime();

                // endTime bounds the loop: for time-serial signals it is the serial buffer end
                // converted to time, otherwise the latest statistic time.
                double endTime = signal.IsTimeSerial() ? signal.GetSerialBufferEndPos() / signal.GetSampleFreq() : signal.GetStatBufferMaxTime();
                float per = 1.0f / signal.GetSampleFreq();

                // Starts at WillSpeedTime, or 0 when none is set. Each pass moves it forward to
                // the last sample seen or, when nothing new arrived, by length sample periods (3
                // samples at 1000 add 0.003).
                for (double dealStatTime = MiddleParam.WillSpeedTime == -1 ? 0 : MiddleParam.WillSpeedTime;
                    dealStatTime <= endTime;)
                {
                    // 1.得到转速统计数据
                    if (signal.IsStatSerial())
                    {
                        signal.GetLastStatData(length, out dataList);
                    }
                    else
                    {
                        dataList = GetTimeSerialData(signal, length);
                    }
                    if (dataList != null && dataList.Count > 0)
                    {
                        // Samples at or before the current time are dropped, so each pass sees
                        // only newer data.
                        dataList.RemoveAll(data => data.time <= dealStatTime);
                    }

                    if (dataList.Count > 0)
                    {
                        dealStatTime = dataList[dataList.Count - 1].time;
                    }
                    else
                    {
                        dealStatTime += length * per;
                    }
                    // No new samples ends the search.
                    if (dataList.Count == 0)
                    {
                        break;
                    }

                    // 2. 验证突变情况
                    if (ValidationSuddenSpeed(dataList, out dealTimeValue, out dealSpeedValue))
                    {
                        // In the sudden case the point is the last sample below SpeedLow, paired
                        // with SpeedNormal as its speed, and preSpeed follows the newest sample.
                        suddenTime = dealTimeValue;
                        ChangeSunddenSpeedStatus(signal, true);
                        MiddleParam.IsSunddenSpeed = true;
                        if (dataList.Count > 0)
                        {
                            preSpeed = dataList[dataList.Count - 1].statValue;
                        }
                    }
                    else
                    {
                        ChangeSunddenSpeedStatus(signal, false);
                        // CanSpeed mode uses only the speed rule and Time mode only the time rule;
                        // any other mode tries speed first and falls back to time when the speed
                        // rule found nothing.
                        if (mode != OrderAnalysisModel.Time)
                        {
                            // 5.1.基于转速的信号范围获取最近的转速
                            GetModelInfoBySpeed(dataList, out dealTimeValue, out dealSpeedValue);
                        }
                        if (mode != OrderAnalysisModel.CanSpeed && dealTimeValue == -1f && dealSpeedValue == -1f)
                        {
                            //5.2 基于时间范围得到最近的转速
                            GetModeInfoByTime(dataList, out dealTimeValue, out dealSpeedValue);
                        }
                        MiddleParam.IsSunddenSpeed = false;

                        suddenTime = dealTimeValue;
                    }

                    // A point is accepted only when both values are set and it is not earlier than
                    // the time already reached.
                    if (dealSpeedValue >= 0 && dealTimeValue >= 0 && MiddleParam.WillSpeedTime <= dealTimeValue)
                    {
                        bValidate = true;
                        break;
                    }

                    // Real-time signals get one pass per call; recorded data keeps looping only
                    // while a pass produced at least one non-negative value without being
                    // accepted.
                    if ((isRealTime)
                        || (!isRealTime && dealSpeedValue < 0 && dealTimeValue < 0))
                    {
                        break;
                    }
                }

                // The last candidate is stored even when the loop ended without accepting it.
                if (dealSpeedValue >= 0 && dealTimeValue >= 0)
                {
                    MiddleParam.WillDealSpeedValue = dealSpeedValue;
                    MiddleParam.WillSpeedTime = dealTimeValue;
                    MiddleParam.DealStep = OrderDealStep.DealCanSpeed;
                }
            }

            return bValidate;
        }

        /// <summary>
        /// 通过转速ics信息
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="xValue"></param>
        /// <param name="yValue"></param>
        protected override void GetModelInfoBySpeed(List<STATDATA> dataList, out float xValue, out float yValue)
        {            
            xValue = yValue = -1;
            List<STATDATA> statList = new List<STATDATA>();
            dataList.ForEach(delegate(STATDATA item)
            {
                statList.Add(item);
            });

            // The accepted window is (SpeedLow, SpeedNormal + SpeedFluctuant]; with 3000, 100 and
            // 500 this means speeds above 500 up to 3100.
            float upSpeed = OrderAlgParam.SpeedNormal + OrderAlgParam.SpeedFluctuant;
            float downSpeed = OrderAlgParam.SpeedLow;
            if (MiddleParam.EffectiveSpeedValue != -1f)
            {
                int index = -1;
                float minStep = 0;
                // With a valid window, a sample is dropped if it is earlier than WillSpeedTime, or
                // changes by less than CanSpeedSpan, or leaves the window. Outside a sudden drop
                // it is also dropped if it jumps past the threshold from both the effective speed
                // and preSpeed. The last survivor inside the window, not earlier than
                // WillSpeedTime, is chosen.
                if (upSpeed > 0 && downSpeed > 0 && upSpeed > downSpeed)
                {
                    statList.RemoveAll(data => {
                        float delta = data.statValue - MiddleParam.EffectiveSpeedValue;

                        if (data.time < MiddleParam.WillSpeedTime
                            || (!MiddleParam.IsSunddenSpeed
                                && Math.Abs(delta) > OrderAlgParam.GetThresholdValue()
                                && Math.Abs(data.statValue - preSpeed) > OrderAlgParam.GetThresholdValue())
                            || Math.Abs(delta) < OrderAlgParam.CanSpeedSpan
                            || data.statValue > upSpeed
                            || data.statValue < OrderAlgParam.SpeedLow)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    });
                    for (int i = 0; i < statList.Count; ++i)
                    {
                        if (statList[i].statValue <= upSpeed
                            && statList[i].statValue > OrderAlgParam.SpeedLow
                            && statList[i].time >= MiddleParam.WillSpeedTime)
                        {
                            if (minStep > Math.Abs(statList[i].statValue - MiddleParam.EffectiveSpeedValue))
                            {
                                minStep = Math.Abs(statList[i].statValue - MiddleParam.EffectiveSpeedValue);
                            }

                            index = i;
                        }
                    }
                }
                else
                {
                    // Without a valid window, the only samples dropped are small nonzero changes
                    // earlier than WillSpeedTime, and the first survivor is chosen.
                    statList.RemoveAll(data => { 
                        float delta = data.statValue - MiddleParam.EffectiveSpeedValue;
                        double timeDelta = data.time - MiddleParam.WillSpeedTime;
                        if(Math.Abs(delta) > 0 
                            && Math.Abs(delta) < OrderAlgParam.GetThresholdValue() 
                            && timeDelta < 0)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    });
                    index = statList.Count > 0 ? 0 : -1;
                }

                if (statList.Count > 0 
                    && index >= 0)
                {
                    // 获取当前转速
                    xValue = (float)statList[index].time;
                    yValue = statList[index].statValue;
                }
            }
            else if (statList.Count > 0
                && statList[0].statValue <= upSpeed
                && statList[0].statValue > OrderAlgParam.SpeedLow
                || OrderAlgParam.CanUpLimit == -1
                && OrderAlgParam.CanDownLimit == -1)
            {
                // With no effective speed yet, the first sample is taken when it lies in the
                // window, or when both CanUpLimit and CanDownLimit are -1.
                xValue = (float)statList[0].time;
                yValue = statList[0].statValue;
            }

            if (dataList.Count > 0)
            {
                // preSpeed tracks the newest input sample for the next jump test.
                preSpeed = dataList[dataList.Count - 1].statValue;
            }
        }

        /// <summary>
        /// 通过时间信息
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="xValue"></param>
        /// <param name="yValue"></param>
        protected override void GetModeInfoByTime(List<STATDATA> dataList, out float xValue, out float yValue)
        {
            xValue = yValue = -1;
            // Both outputs stay -1 for a null or empty list.
            if (dataList == null
                || dataList.Count == 0)
            {
                return;
            }

            xValue = yValue = -1f;

            if (MiddleParam.EffectiveTime != -1f)
            {
                // Filters the caller's list in place, so the dataList in AnalysisModeValidate is
                // shortened too. With EffectiveTime 10 and TimeSpan 1, the first sample accepted
                // is the earliest one at or after 11 that is also later than WillSpeedTime.
                dataList.RemoveAll(data =>
                {
                    double delta = data.time - MiddleParam.EffectiveTime;
                    // Keeps samples at least TimeSpan after the last analysed time and inside the
                    // speed limits; an upper limit of -1 means no upper limit.
                    if (data.time <= MiddleParam.WillSpeedTime
                        || delta - OrderAlgParam.TimeSpan < 0
                        || data.statValue < OrderAlgParam.CanDownLimit
                        || (OrderAlgParam.CanUpLimit != -1 && data.statValue > OrderAlgParam.CanUpLimit))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                });
            }

            // Before any effective time exists, the first sample is taken unfiltered.
            if (dataList.Count > 0)
            {
                xValue = (float)dataList[0].time;
                yValue = dataList[0].statValue;
            }
        }

        /// <summary>
        /// 验证滑行
        /// </summary>
        /// <param name="dataList"></param>
        /// <returns></returns>
        private bool ValidationSuddenSpeed(List<STATDATA> dataList, out float xValue, out float yValue)
        {
            bool bResult = false;
            xValue = yValue = -1f;

            // RestartAbnormalStatus is used up on a single call: it is cleared, and that call
            // skips the check that the effective speed is at least SpeedNormal - SpeedFluctuant.
            if (OrderAlgParam.RestartAbnormalStatus)
            {
                OrderAlgParam.RestartAbnormalStatus = false;
            }
            else if(MiddleParam.EffectiveSpeedValue < 0
                || MiddleParam.EffectiveSpeedValue < (OrderAlgParam.SpeedNormal - OrderAlgParam.SpeedFluctuant))
            {
                return false;
            }
            
            int totalCount = 0;
            for (int i = 0; i < dataList.Count; ++i)
            {
                // Each low sample overwrites the time, so the result carries the last one.
                if (dataList[i].statValue < OrderAlgParam.SpeedLow)
                {
                    ++totalCount;
                    xValue = (float)dataList[i].time;
                    yValue = OrderAlgParam.SpeedNormal;
                    bResult = true;
                }
            }

            // More than half the samples must be low: 2 of 3 passes since 2 > 1.5, while 1 of 2
            // fails since 1 > 1 is false.
            if (totalCount > dataList.Count * 0.5)
            {
                return bResult;
            }
            else
            {
                xValue = yValue = -1f;
                return false;
            }
        }

        /// <summary>
        /// 处理突变
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="suddenTime"></param>
        private void DealSunddenSpeed(Signal signal, float suddenTime)
        {
            float freq = signal.GetSampleFreq();
            //计算重采样步长
            MiddleParam.nStep = OrderAlgorithmHelper.GetResampleStep(OrderAlgParam.OrderUpLimit, freq, OrderAlgParam.SpeedNormal);

            //计算重采样需要的点数
            int resampleDataCount = (int)(OrderAlgParam.OrderUpLimit * OrderAlgParam.OrderResolution * 2 * MiddleParam.nStep);
            // The point count is OrderUpLimit * OrderResolution * 2 * nStep; for example 8 * 4 * 2
            // * 2 gives 128.
            double calRennelia = 0;

            // The first block after a reset starts exactly at the detected drop time.
            if (m_bResetSundSpeed)
            {
                m_VirRenneliaOrderTime = suddenTime;
                calRennelia = suddenTime;
                m_bResetSundSpeed = false;
            }
            else
            {
                // Later blocks advance the virtual time by the longer of one block's duration and
                // TimeSpan: 128 samples at 1000 last 0.128, so with TimeSpan 1 the step is 1.
                if ((resampleDataCount / freq) > OrderAlgParam.TimeSpan)
                {
                    calRennelia = m_VirRenneliaOrderTime + (resampleDataCount / freq);
                }
                else
                {
                    calRennelia = m_VirRenneliaOrderTime + OrderAlgParam.TimeSpan;
                }

                m_VirRenneliaOrderTime = calRennelia;
            }
            
            //采样频率下数据位置
            long serialPos = (long)(calRennelia * freq);
            // A negative virtual time is clamped to position 0.
            serialPos = serialPos < 0 ? 0 : serialPos;

            //采样频率下本次处理的的最大数据为止
            long lastPos = serialPos + resampleDataCount;

            // Prepares the DealTimeSignal step that ResampleTimeHelper.ParallDeal waits for, with
            // SpeedNormal as the effective speed, and makes the next search start after this
            // block.
            MiddleParam.EffectiveSpeedValue = OrderAlgParam.SpeedNormal;
            MiddleParam.EffectiveTime = calRennelia;
            MiddleParam.Postion = serialPos;
            MiddleParam.DealStep = OrderDealStep.DealTimeSignal;

            MiddleParam.SerialDataIndex = 0;
            // For example, serialPos 5000 and 128 points give lastPos 5128 and, at 1000, a
            // WillSpeedTime of 5.128.
            MiddleParam.WillSpeedTime = lastPos / signal.GetSampleFreq();
            MiddleParam.LastSerialXPosition = lastPos;
        }
    }
}
