/*
 * Reads speed samples straight from a time-serial buffer and chooses the next speed point for
 * order analysis. GetTimeSerialData calls FirstGetSerialData for the first read, which takes the
 * tail of the newest buffer block. Later reads go through GetSerialData, which continues from
 * m_PreSpeedPos and keeps only three samples that pass the speed-change rules. GetModelInfoBySpeed
 * then filters the resulting list and moves m_PreSpeedPos to the chosen sample, so reading and
 * selection share that position; ParamClear resets it to -1 to start over.
 */
using System;
using ZalneBex;
using System.Collections.Generic;

namespace Algorithm
{
    public class NewRenneliaHelper : RenneliaHelper
    {
        /// <summary>
        /// Sample position in the buffer where the next read begins; -1 means nothing has been read
        /// since the last ParamClear.
        /// </summary>
        long m_PreSpeedPos = -1;
        /// <summary>
        /// Cached by GetTimeSerialData so that GetModelInfoBySpeed can turn a sample time back into
        /// a buffer position.
        /// </summary>
        private float m_SampleFreq;

        #region override
        public override void ParamClear()
        {
            base.ParamClear();
            m_PreSpeedPos = -1;
            // Clears the end-of-cycle flag that GetSerialData sets when a read returns no points.
            resultParam.IsCurrentCycOver = false;
        }

        protected override List<STATDATA> GetTimeSerialData(Signal renneliaSignal, int count)
        {
            m_SampleFreq = renneliaSignal.GetSampleFreq();

            float[] buffer = null;
            float[] baseValue = null;
            List<STATDATA> statDataList = new List<STATDATA>();
            // A missing speed point to process also forces the tail read, just as after a reset.
            if (m_PreSpeedPos == -1L || resultParam.WillDealSpeedValue == -1f)
            {
                if (!FirstGetSerialData(renneliaSignal, ref buffer, ref baseValue, count))
                {
                    return statDataList;
                }
            }
            else if (!GetSerialData(renneliaSignal, ref buffer, ref baseValue, count))
            {
                return statDataList;
            }

            bool bRennelia = AlgoUtil.IsSpeed(renneliaSignal);
            // Values from a signal that AlgoUtil.IsSpeed rejects are scaled by 60; GetSerialData
            // hands back raw values, so the scaling happens only here.
            for (int i = 0; i < buffer.Length; ++i)
            {
                STATDATA statData = new STATDATA();
                statData.time = baseValue[i];
                statData.statValue = bRennelia ? buffer[i] : buffer[i] * 60;
                statDataList.Add(statData);
            }
            
            return statDataList;
        }

        protected override void GetModelInfoBySpeed(List<STATDATA> dataList, out float xValue, out float yValue)
        {
            xValue = yValue = -1;
            List<STATDATA> statList = new List<STATDATA>();
            // Works on a copy so the removals below leave dataList intact for the position and
            // preSpeed updates at the end.
            dataList.ForEach(delegate(STATDATA item)
            {
                statList.Add(item);
            });

            if (resultParam.EffectiveSpeedValue != -1f)
            {
                int index = -1;
                float minStep = 0;
                // With both speed limits set, a sample is dropped if it moves against
                // CanSpeedStatus, if it jumps past the threshold from both the effective speed and
                // preSpeed, or if it differs from the effective speed by less than CanSpeedSpan.
                // Example: effective speed 1000, CanSpeedSpan 50, status Up; 980 and 1030 are
                // removed, and 1100 remains unless it fails the threshold test.
                if (OrderAlgParam.CanUpLimit != -1
                && OrderAlgParam.CanDownLimit != -1)
                {
                    statList.RemoveAll(data => {
                        float delta = data.statValue - resultParam.EffectiveSpeedValue;
                        if ((OrderAlgParam.CanSpeedStatus == SpeedStatus.Down
                            && delta > 0)
                            || (OrderAlgParam.CanSpeedStatus == SpeedStatus.Up
                            && delta < 0)                            
                            || ((Math.Abs(delta) > OrderAlgParam.GetThresholdValue())                                                        
                            && (Math.Abs(data.statValue - preSpeed) > OrderAlgParam.ThresholdValue))
                            || Math.Abs(delta) < OrderAlgParam.CanSpeedSpan)                            
                        {
                            return true;
                        } 
                        else
                        {
                            return false;
                        }                       
                    });
                    // index ends on the last remaining sample that lies within [CanDownLimit,
                    // CanUpLimit].
                    for (int i = 0; i < statList.Count; ++i)
                    {
                        if (statList[i].statValue <= OrderAlgParam.CanUpLimit
                            && statList[i].statValue >= OrderAlgParam.CanDownLimit)
                        {
                            if (minStep > Math.Abs(statList[i].statValue - resultParam.EffectiveSpeedValue))
                            {
                                minStep = Math.Abs(statList[i].statValue - resultParam.EffectiveSpeedValue);
                            }

                            index = i;
                        }
                    }
                }
                else
                {
                    // Without both limits, the only samples dropped are those earlier than
                    // WillSpeedTime whose change is nonzero but below the threshold; the first
                    // survivor is taken.
                    statList.RemoveAll(data => {
                        float delta = data.statValue - resultParam.EffectiveSpeedValue;
                        double timeDelta = data.time - resultParam.WillSpeedTime;
                        if (Math.Abs(delta) > 0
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
                    // Later reads resume from the chosen sample; a time of 2.5 at a sample
                    // frequency of 1000 gives position 2500.
                    m_PreSpeedPos = (long)(statList[index].time * m_SampleFreq);
                }
            }
            else if (statList.Count > 0
                && (statList[0].statValue <= OrderAlgParam.CanUpLimit
                && statList[0].statValue >= OrderAlgParam.CanDownLimit
                || OrderAlgParam.CanUpLimit == -1
                && OrderAlgParam.CanDownLimit == -1))
            {
                // With no effective speed yet, the first sample is taken when it lies within the
                // limits or both limits are -1, and reading resumes after the last sample of the
                // list.
                xValue = (float)statList[0].time;
                yValue = statList[0].statValue;

                m_PreSpeedPos = (long)(dataList[dataList.Count - 1].time * m_SampleFreq);
            }

            if (dataList.Count > 0)
            {
                // preSpeed always follows the last input sample, whether or not a point was
                // chosen.
                preSpeed = dataList[dataList.Count - 1].statValue;
            }
        }
        #endregion

        #region private
        /// <summary>
        /// Uses only the newest DATAPOS entry. With count 3, nTotalDataPos 10000 and nPerDataCount
        /// 1024, the read starts at 11021 and takes the last 3 points; a count of 0 or larger than
        /// the block reads the whole block. Fails on a null signal, no ranges, an empty block or a
        /// read of zero points.
        /// </summary>
        private bool FirstGetSerialData(Signal signal, ref float[] yData, ref float[] xData, int count)
        {
            if (null == signal)
            {
                return false;
            }

            List<DATAPOS> datapos = signal.GetBufferDataRange();
            if (datapos.Count == 0)
            {
                return false;
            }

            long pos = datapos[datapos.Count - 1].nTotalDataPos;
            long perCount = datapos[datapos.Count - 1].nPerDataCount;

            if (perCount == 0)
            {
                return false;
            }
            if (count > 0
                && perCount >= count)
            {
                pos += perCount - count;
            }
            else
            {
                count = (int)perCount;
            }

            // The position is stored before reading, so it moves even when the read fails.
            m_PreSpeedPos = pos;            
            if (signal.ReadSerialDataFromBuffer(signal.GetBufferIntantIndex(), m_PreSpeedPos, count, ref yData, ref xData, true) == 0L)
            {
                return false;
            }

            return true;
        }

        private bool GetSerialData(Signal signal, ref float[] yData, ref float[] xData, int count)
        {
            if (null == signal)
            {
                return false;
            }

            List<DATAPOS> datapos = signal.GetBufferDataRange();
            if (datapos.Count == 0)
            {
                return false;
            }

            long pos = datapos[datapos.Count - 1].nTotalDataPos;
            long perCount = datapos[datapos.Count - 1].nPerDataCount;

            if (perCount == 0)
            {
                return false;
            }

            long ret = 0;
            // If the stored position lies before the newest block, reading jumps to that block's
            // tail. Otherwise it reads from the stored position to the block end: pos 10000,
            // perCount 1024 and a stored 10500 give 523 points.
            if (m_PreSpeedPos < pos)
            {
                if (count > 0
                    && perCount >= count)
                {
                    pos += perCount - count;
                }
                m_PreSpeedPos = pos;
                ret = signal.ReadSerialDataFromBuffer(signal.GetBufferIntantIndex(), pos, count, ref yData, ref xData, true);
            }
            else
            {
                count = (int)(pos + perCount - m_PreSpeedPos - 1);
                ret = signal.ReadSerialDataFromBuffer(signal.GetBufferIntantIndex(), m_PreSpeedPos, count, ref yData, ref xData, true);
            }

            if (ret == 0L)
            {
                // Marks the end of the current cycle in resultParam.
                resultParam.IsCurrentCycOver = true;
                return false;
            }
            
            float[] yTemp = new float[3];
            float[] xTemp = new float[3];
            float suddenStep = OrderAlgParam.CanSpeedSpan;
            int totalIndex = 0;
            // The tests use scaled values, but the kept entries stay raw so that GetTimeSerialData
            // scales them only once.
            float factor = AlgoUtil.IsSpeed(signal) ? 1f : 60f;
            for (int i = 0; i < yData.Length; ++i)
            {
                float delta = yData[i] * factor - resultParam.EffectiveSpeedValue;
                if (Math.Abs(delta) >= suddenStep)
                {
                    // A sample is kept only if it moves at least CanSpeedSpan from the effective
                    // speed and agrees with CanSpeedStatus (Down keeps drops, Up keeps rises). It
                    // must also stay under CanUpLimit unless that is -1, and must not fall below
                    // CanDownLimit.
                    if ((OrderAlgParam.CanSpeedStatus != SpeedStatus.Down
                        || delta <=0)
                        && (OrderAlgParam.CanSpeedStatus != SpeedStatus.Up
                        || delta >= 0)
                        && (OrderAlgParam.CanUpLimit == -1 || yData[i] * factor <= OrderAlgParam.CanUpLimit)
                        && yData[i] * factor >= OrderAlgParam.CanDownLimit)
                    {
                        yTemp[totalIndex] = yData[i];
                        xTemp[totalIndex] = xData[i];
                        ++totalIndex;
                    }
                }

                if (totalIndex == 3)
                {
                    break;
                }
            }

            // Exactly three qualifying samples are needed; otherwise the position skips past every
            // point just read and the call fails, so those points are not examined again.
            if (totalIndex == 3)
            {
                yData = yTemp;
                xData = xTemp;
            }
            else
            {
                m_PreSpeedPos += yData.Length;

                return false;
            }
            
            return true;
        }
        #endregion
    }
}
