/*
 * Exposes a signal's modal and measure-type parameters, raises its change events, answers
 * sampling-state queries and converts between time positions and analysis-block indices. Setters
 * write m_SignalAttri, which every getter reads, and mirror the value into m_Header before firing
 * the matching event. The optional m_Query is consulted for acquisition state, and each query
 * falls back to a fixed default when it is null. Real-time signals take their start time, reback
 * state and block count from m_AssciateSignal when one is set. The block methods share one layout:
 * blocks of GetAnalysisBlockSize points that advance by a step reduced by GetOverlap, grouped per
 * instant unless the sample mode is continuous.
 */
namespace Algorithm
{
    using System.Runtime.CompilerServices;

    public partial class Signal : Algorithm.ISignalInfoQuery
    {
        [MethodImpl(MethodImplOptions.NoInlining)]public void SetMeasureNo(int measureNo)
        {
            // The measure number is written into both the attributes and the header, so
            // GetModalParam and any header consumer agree before ModalParamChanged handlers run.
            this.m_SignalAttri.m_ModalParam.MeasureNO = measureNo;
            this.m_Header.m_ModalParam.MeasureNO = measureNo;
            this.FireModalParamChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Algorithm.ModalParam GetModalParam()
        {
            // Returns the attribute copy, which SetModalParam and SetMeasureNo keep equal to the
            // header copy.
            return this.m_SignalAttri.m_ModalParam;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetModalParam(Algorithm.ModalParam modalParam)
        {
            // Both copies are written, like SetMeasureNo, so the getters, which read the
            // attributes, return the new parameters whatever the signal's mode.
            this.m_SignalAttri.m_ModalParam = modalParam;
            this.m_Header.m_ModalParam = modalParam;
            FireModalParamChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FireModalParamChanged()
        {
            // Handlers receive a SignalEventArgs wrapping this signal, so they read the new values
            // back through the getters.
            if(ModalParamChanged != null)
            {
                ModalParamChanged(this, new SignalEventArgs(this));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSameSignal(int signalType, string serialNumber)
        {
            // Only the serial number is compared; the signalType argument does not affect the
            // result.
            return this.m_SignalAttri.m_SerialNumber == serialNumber;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FireFreqChanged()
        {
            if (this.EventSampleFreqChanged != null)
            {
                this.EventSampleFreqChanged(this, new SignalEventArgs(this));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FireSampleParamChange()
        {
            if (this.EventSampleParamChanged != null)
            {
                this.EventSampleParamChanged(this, new SignalEventArgs(this));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FirSampleTimeChanged()
        {
            if (this.EventSampleTimeChanged != null)
            {
                this.EventSampleTimeChanged(this, new SignalEventArgs(this));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FireBaseInfoChanged()
        {
            if (this.EventBaseChanged != null)
            {
                this.EventBaseChanged(this, new SignalEventArgs(this));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FireUnitChanged(string oldUnit)
        {
            if (this.EventUnitChanged != null)
            {
                // The previous unit travels in the event arguments, because by the time handlers
                // run GetUnit may already return the new one.
                this.EventUnitChanged(this, new SignalInfoChangeEventArgs(this, oldUnit));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FireMeasureTypeInfoChanged()
        {
            if (this.EventMeasureTypeChanged != null)
            {
                this.EventMeasureTypeChanged(this, new SignalEventArgs(this));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetUnit(int signalType, string signalSerial)
        {
            // The type and serial arguments are accepted for the query interface and not used; the
            // answer is always this signal's own unit.
            return this.GetUnit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetMeasureType(int signalType, string signalSerial)
        {
            return this.GetMeasureType();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetMeasureType()
        {
            return this.m_SignalAttri.m_MeasureType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetMeterageType()
        {
            return this.m_SignalAttri.m_MeterageType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMeasureType(int measureType, int meterageType)
        {
            // The attributes hold these as ushort, so values outside 0 to 65535 wrap (for example
            // -1 becomes 65535), while the header keeps the full int; GetMeasureType and
            // GetMeterageType return the wrapped value.
            this.m_SignalAttri.m_MeasureType = (ushort)measureType;
            this.m_SignalAttri.m_MeterageType = (ushort)meterageType;
            this.m_Header.m_MeasureType = measureType;
            this.m_Header.m_MeterageType = meterageType;
            this.FireMeasureTypeInfoChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetStartSampleTime(int instantIndex)
        {
            // Real-time signals report the start time of their associated signal when one is set;
            // stored signals ask their sample collection for the given instant. Both fall back to
            // the start time held in the attributes.
            if (IsRealTime())
            {                
                if(this.m_AssciateSignal != null)
                {
                    return m_AssciateSignal.GetStartSampleTime(instantIndex);
                }
                else
                {
                    return m_SignalAttri.m_SampleStartTime;
                }                
            }
            else
            {
                if (m_SampleDataCollect != null)
                {
                    return m_SampleDataCollect.GetStartSample(instantIndex);
                }
                else
                {
                    return m_SignalAttri.m_SampleStartTime;
                }                
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsContinueSampleMode()
        {
            // Sample modes 2 and 3 count as continuous; this choice switches every block
            // calculation below between a single running sequence and per-instant groups.
            if (this.m_SignalAttri.m_SampleMode == 2 || this.m_SignalAttri.m_SampleMode == 3)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsContinueSampleMode(int signalType, string signalSerial)
        {
            return this.IsContinueSampleMode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSignalStatusON()
        {
            // A real-time signal is on only when it is in use and its status is 0.
            if (this.m_SignalAttri.m_IsRealTime)
            {
                if (!m_SignalAttri.m_IsSignalUse)
                {
                    return false;
                }

                if (this.GetSignalStatus() != 0)
                {
                    return false;
                }

                return true;
            }
            else
            {
                // For stored signals IsInside wins outright; otherwise the signal must be in use,
                // have stored data and have status 0 or 1.
                if(IsInside())
                {
                    return true;
                }

                if (!m_SignalAttri.m_IsSignalUse)
                {
                    return false;
                }

                if (!this.IsStoreData())
                {
                    return false;
                }

                if (this.GetSignalStatus() == 0)
                {
                    return true;
                }

                if (this.GetSignalStatus() == 1)
                {
                    return true;
                }
            }            

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int GetSampleBlockSize()
        {
            // The hardware block size is divided by the sample rate, for example 8192 with a rate
            // of 4 gives 2048; GetHardSampleBlockSize returns the undivided value.
            return this.m_SignalAttri.m_SampleBlockSize / GetSampleRate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetHardSampleBlockSize()
        {
            return this.m_SignalAttri.m_SampleBlockSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetAnalysisBlockSize()
        {
            return this.m_SignalAttri.m_AnalysisBlockSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsAllDataReceive()
        {
            // Both checks default to true without m_Query, so a signal with no query counts as
            // having all its data.
            if(!IsRebackDataOnline())
            {
                return false;
            }

            return IsSingleChnReceiveAllData();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsSingleChnReceiveAllData()
        {                        
            if (m_Query == null)
            {
                return true;
            }

            return m_Query.IsSingleChnReceiveAllData();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsRebackDataOnline()
        {                       
            if (m_Query == null)
            {
                return true;
            }

            return m_Query.IsRebackDataOnLine(this.m_SignalAttri.m_MachineID);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsHighSpeedSample()
        {
            if(m_Query == null)
            {
                // Without a query high-speed sampling is reported as false, unlike the other query
                // checks, which default to true.
                return false;
            }

            return m_Query.IsHighSpeedSample();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsRebackData()
        {
            if (m_Query == null)
            {
                return true;
            }

            // A stored signal is looked up by its own type and serial, a real-time one by its
            // associated signal's; a real-time signal with no associated signal counts as reback
            // data.
            if (!IsRealTime())
            {
                return m_Query.IsRebackData(this.GetSignalType(), this.GetSerialNumber());
            }

            if (this.m_AssciateSignal != null)
            {
                return m_Query.IsRebackData(this.m_AssciateSignal.GetSignalType(), this.m_AssciateSignal.GetSerialNumber());
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetMaxContinueDataCount()
        {
            int count = 0;
            if (m_Query != null)
            {
                // The query's count is divided by the sample rate and floored at 1, for example
                // 3000 with rate 4 gives 750 and 2 with rate 4 gives 1; with no query the fixed
                // 1024 is returned undivided.
                count = m_Query.GetMaxContinueDataCount() / GetSampleRate();
                
            }
            else
            {
                return 1024;
            }

            if (count <= 0)
            {
                count = 1;
            }

            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetDelayCount(int signalType, string signalSerial)
        {
            // The arguments are ignored; the result is this signal's trigger delay count.
            int count = this.GetTrigDelayCount();
            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int GetMaxScreenSize()
        {
            int result = 0;

            // A value set through SetMaxScreenSize overrides every computed size, and the flag it
            // sets is never cleared here.
            if (m_SignalAttri.m_IsSetMaxScreenSize)
            {
                return m_SignalAttri.m_MaxScreenSize;
            }
            else
            {
                result = 0;
            }

            // Statistic buffers show 20 seconds, time-serial buffers 10 seconds in continuous mode.
            int dataType = this.m_DataBuffer.GetDataType();              
            switch (dataType)
            {
                case DataBuffer.STAT_DATA:
                    {
                        if(this.IsContinueSampleMode())
                        {
                            // With a sample frequency of 100, the continuous statistic screen
                            // holds 2000 points.
                            result = (int)(20 * GetSampleFreq());                                
                        }
                        else
                        {
                            result = GetAnalysisBlockSize();
                        }
                    }
                    break;
                case DataBuffer.TIME_SERIAL_DATA:
                    {
                        if (this.IsContinueSampleMode())
                        {
                            // 1024 is the floor for continuous time-serial data; a real-time
                            // signal with no query keeps exactly this value because of the early
                            // break.
                            result = 1024;
                            if (this.m_SignalAttri.m_IsRealTime)
                            {
                                if (m_Query == null)
                                {
                                    break;
                                }
                                // While reback data is online the screen grows to ten seconds of
                                // points when that exceeds 1024, for example 2560 Hz gives 25600
                                // while 51.2 Hz stays at 1024.
                                if (m_Query.IsRebackDataOnLine(this.m_SignalAttri.m_MachineID))
                                {
                                    int count = (int)(10 * GetSampleFreq());
                                    if (count > result)
                                    {
                                        result = count;
                                    }
                                }
                                else
                                {
                                    // Offline, the query's raw maximum continuous count is used as
                                    // is, not divided by the sample rate as in
                                    // GetMaxContinueDataCount, and it may fall below 1024.
                                    result = m_Query.GetMaxContinueDataCount();
                                }
                            }
                            else
                            {
                                int temp = 0;
                                temp = (int)(10 * GetSampleFreq());
                                if(temp > result)
                                {
                                    result = temp;
                                }
                            }
                        }
                        else
                        {
                            result = GetAnalysisBlockSize();
                        }
                    }
                    break;
                default:
                    {
                        // Any buffer type other than statistic or time-serial data uses one
                        // analysis block per screen.
                        result = GetAnalysisBlockSize();
                    }
                    break;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMaxScreenSize(int maxScreenSize)
        {
            this.m_SignalAttri.m_IsSetMaxScreenSize = true;
            this.m_SignalAttri.m_MaxScreenSize = maxScreenSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetMaxScreenSize(int signalType, string signalSerial)
        {
            return this.GetMaxScreenSize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int GetOverlap()
        {
            // The overlap is a percentage; with 0 each block advances by a full analysis block, so
            // blocks do not overlap.
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int GetCurrentIndexBaseBlockIndex(int instantIndex, int blockIndex)
        {
            
            int maxScreenSize = this.GetMaxScreenSize();
            int analysisBlockSize = GetAnalysisBlockSize();

            int total_block_num;
            int overlap = this.GetOverlap();

            // The step between block starts shrinks with overlap, for example 1024 points at 50
            // percent overlap gives 512.
            int data_block_size = analysisBlockSize * (100 - overlap) / 100;

            if(IsContinueSampleMode())
            {
                // In continuous mode block indices already run across the whole record, so no
                // instant offset is added.
                return blockIndex;
            }

            // This counts the blocks that fit on one screen: with a screen of 4096, blocks of 1024
            // and a step of 1024, (4096 - 1024) / 1024 = 3, plus the first block makes 4.
            total_block_num = (maxScreenSize - analysisBlockSize) / data_block_size;
            if (total_block_num < 0)
            {
                total_block_num = 0;
            }

            total_block_num++;

            // Blocks are numbered consecutively across instants, so block 2 of instant 3 with 4
            // blocks per instant becomes 2 + 3 * 4 = 14.
            return blockIndex + instantIndex * total_block_num;                            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetBlockDataIndex(string signalSerial, int instantIndex, double pos)
        {
            return this.GetBlockDataIndex(instantIndex, pos);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int GetBlockDataIndex(int instantIndex, double pos)
        {
            int analysisBlockSize = GetAnalysisBlockSize();
            return GetBlockDataIndex(instantIndex, pos, analysisBlockSize);            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual float GetBlockDataTime(int blockIndex)
        {
            int analysisBlockSize = GetAnalysisBlockSize();
            return GetBlockDataTime(blockIndex, analysisBlockSize);           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected float GetBlockDataTime(int blockIndex, int analysisBlockSize)
        {
            int maxScreenSize = this.GetMaxScreenSize();
            int overlap = this.GetOverlap();

            int data_block_size = analysisBlockSize * (100 - overlap) / 100;

            float sampleFreq = GetSampleFreq();
            float result = 0f;

            if(this.IsContinueSampleMode())
            {
                // The result is the time in seconds at the end of the block: block 3 with step and
                // block size 1024 at 1024 Hz gives (3072 + 1024) / 1024 = 4.0. The numerator is
                // computed in int before the float division.
                result = (blockIndex * data_block_size + analysisBlockSize) / sampleFreq;
            }
            else
            {
                int total_block_num = (maxScreenSize - analysisBlockSize) / data_block_size;
                if (total_block_num < 0)
                {
                    total_block_num = 0;
                }

                total_block_num++;

                // The modulo turns a global index back into its position within its instant, so
                // block 14 with 4 blocks per instant maps to 2 and gives 3.0 seconds at the sizes
                // above, the same time each instant.
                blockIndex = blockIndex % total_block_num;
                result = (blockIndex * data_block_size + analysisBlockSize) / sampleFreq;            
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int GetBlockDataIndex(int instantIndex, double pos, int analysisBlockSize)
        {
            int result = 0;
            // pos is a time in seconds, converted to a point index by truncation, for example 2.5
            // s at 1024 Hz gives 2560.
            long pointIndex = (long)(pos * this.GetSampleFreq());
            int maxScreenSize = this.GetMaxScreenSize();
            int overlap = this.GetOverlap();

            int data_block_size = analysisBlockSize * (100 - overlap) / 100;

            if (this.IsContinueSampleMode())
            {
                if (pointIndex < analysisBlockSize)
                {
                    result = 0;
                }
                else
                {
                    // This inverts GetBlockDataTime: point 2560 with block and step 1024 gives
                    // (2560 - 1024) / 1024 + 1 = 2, the first block whose end lies past the point.
                    // Any point inside the first analysis block maps to block 0.
                    result = (int)((pointIndex - analysisBlockSize) / data_block_size) + 1;
                    if (result < 0)
                    {
                        result = 0;
                    }
                }
            }
            else
            {
                int total_block_num = (maxScreenSize - analysisBlockSize) / data_block_size;
                if (total_block_num < 0)
                {
                    total_block_num = 0;
                }

                total_block_num++;

                // Positions beyond the screen are pulled back to its last point, so they select
                // the instant's final block rather than spilling into the next instant.
                if (pointIndex >= maxScreenSize)
                {
                    pointIndex = maxScreenSize - 1;
                }

                if (pointIndex < analysisBlockSize)
                {
                    result = 0;
                }
                else
                {
                    result = (int)((pointIndex - analysisBlockSize) / data_block_size) + 1;
                    if (result < 0)
                    {
                        result = 0;
                    }
                }

                // The instant offset matches the numbering in GetCurrentIndexBaseBlockIndex, so
                // both methods address the same block for the same instant.
                result += total_block_num * instantIndex;
            }
            
            // The index is finally limited to the blocks the data operator actually holds.
            result = this.CheckBlockIndexCorrect(result);            

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int CheckBlockIndexCorrect(int blockIndex)
        {
            long pointCount = 0;

            // A real-time signal is limited by its associated signal's data operator; with no
            // associated signal or operator only the lower bound applies.
            if (this.IsRealTime())
            {
                if (this.m_AssciateSignal != null)
                {
                    if (this.m_AssciateSignal.m_DataOperator != null)
                    {
                        pointCount = this.m_AssciateSignal.m_DataOperator.GetTotalBlockCount();
                        if (blockIndex >= pointCount)
                        {
                            // With a total block count of 0 this yields -1, which the check below
                            // raises to 0, so the result is never negative.
                            blockIndex = (int)(pointCount - 1);
                        }
                    }
                }
            }
            else
            {
                if (this.m_DataOperator != null)
                {
                    pointCount = this.m_DataOperator.GetTotalBlockCount();
                    if (blockIndex >= pointCount)
                    {
                        blockIndex = (int)(pointCount - 1);
                    }
                }
            }

            if (blockIndex < 0)
            {
                blockIndex = 0;
            }

            return blockIndex;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetInstantCount()
        {
            if (this.IsContinueSampleMode())
            {
                // A continuous signal is treated as one long instant, matching the single running
                // block sequence used above.
                return 1;
            }
            else
            {
                // Each instant holds GetSampleRate points, so the total data count divided by that rate
                // gives the number of instants. Continuous modes always report one instant.
                return (int)(this.GetTotalDataCount() / this.GetSampleRate());
            }                        
        }
    }
}
