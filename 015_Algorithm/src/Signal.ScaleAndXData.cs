/*
 * Keeps a signal's scale, block-size, delay and alarm settings on m_SignalAttri, mirrors some of
 * them into m_Header, raises change events, computes x-axis values and scales raw samples. Setters
 * write the attribute copy and the header copy together and then notify listeners. Manual and
 * automatic scale changes both go through ChangeMaxMinValue, and the auto-scale flag decides which
 * of the two takes effect. Several queries branch on IsRealTime(): they forward to
 * m_AssciateSignal or ask m_SampleDataCollect or m_EventCollect, and they fall back to an empty
 * list with false or 0 when that target is null. Reset rebuilds the buffers and the jump-data
 * settings from the current sample frequency and mode.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    public partial class Signal:ISignalInfoQuery
    {
        public Signal()
        {
            // Attribute state is set up here, before any getter or setter below reads
            // m_SignalAttri.
            InitSignalAttri();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetAnalysisBlockSize(int signalType, string signalSerial)
        {
            // The type and serial arguments are ignored, so the signal answers for itself; the
            // same holds for the other overloads that take these two arguments.
            return this.GetAnalysisBlockSize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSampleBlockSize(int sampleBlockSize, bool isFireEvent = true)
        {
            // The attribute copy and the header copy are written together so that the two never
            // disagree.
            this.m_SignalAttri.m_SampleBlockSize = sampleBlockSize;
            this.m_Header.m_SampleBlockSize = sampleBlockSize;
            // Passing false lets a caller apply several changes and raise a single notification at
            // the end.
            if (isFireEvent)
            {
                this.FireSampleParamChange();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDelayPoints(int delayPoints, bool isPositive, bool isFireEvent = true)
        {
            this.m_SignalAttri.m_DelayDepth = delayPoints;
            // The delay sign is kept only on the attribute; the header receives only the depth.
            this.m_SignalAttri.m_IsPositive = isPositive;
            this.m_Header.m_DelayDepth = delayPoints;
            if (isFireEvent)
            {
                this.FireSampleParamChange();
            }	
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAnalysisBlockSize(int blockSize)
        {
            this.m_SignalAttri.m_AnalysisBlockSize = blockSize;
            this.m_Header.m_AnalysisBlockSize = blockSize;
            // Unlike the sample setters, this one has no flag and raises its event on every call.
            this.FireBlockSizeChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FireBlockSizeChanged()
        {
            // The null check skips raising the event when nothing is subscribed.
            if (this.EventAnalysisBlockSizeChanged != null)
            {
                this.EventAnalysisBlockSizeChanged(this, new SignalEventArgs(this));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectAreaPointChanged()
        {
            if (this.EventDataSelectAreaPointChanged != null)
            {
                this.EventDataSelectAreaPointChanged(this, new SignalEventArgs(this));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void LoadSignal(XmlNode node, string directory, bool isNew, bool isOnLine)
        {
            this.m_SignalAttri.LoadSignalAttri(node);
            // This is assigned after the node is loaded, so isOnLine takes precedence over any
            // realtime value the load may have set.
            this.m_SignalAttri.m_IsRealTime = isOnLine;
        }

        /// <summary>
        /// Hy7ZTUhMTj16ThIMR7i3yA==
        /// </summary>
        /// <param name="node"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveSignal(XmlElement node)
        {
            this.m_SignalAttri.SaveSignalAttri(node);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsAutoGetScale()
        {
            return this.m_SignalAttri.m_IsAutoGetScale;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAutoGetScale(bool isAutoGetScale)
        {
            this.m_SignalAttri.m_IsAutoGetScale = isAutoGetScale;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetMaxCoordValue()
        {
            return this.m_SignalAttri.m_MaxScaleValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetMaxCoordValue(int signalType, string signalSerial)
        {
            return this.GetMaxCoordValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetMinCoordValue()
        {
            return this.m_SignalAttri.m_MinScaleValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetMinCoordValue(int signalType, string signalSerial)
        {
            return GetMinCoordValue(); 
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMaxMinCoordValue(double max,double min)
        {
            // Turning auto-scale off protects a manual range from later UpdateMaxMinCoordValue
            // calls. For example, after SetMaxMinCoordValue(10, -10), an update to (5, -5) is
            // ignored until SetAutoGetScale(true) is called.
            this.m_SignalAttri.m_IsAutoGetScale = false;
            this.ChangeMaxMinValue(max,min);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateMaxMinCoordValue(double max, double min)
        {
           
            // Computed ranges are applied only while auto-scale is on.
            if (!this.m_SignalAttri.m_IsAutoGetScale)
            {
                return;
            }
            this.ChangeMaxMinValue(max, min);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeMaxMinValue(double max, double min)
        {
            this.m_SignalAttri.m_MaxScaleValue = max;
            this.m_SignalAttri.m_MinScaleValue = min;
            // CoordinateChanged is raised on every call, even when max and min are unchanged.
            if (this.CoordinateChanged != null)
            {
                this.CoordinateChanged(this, new SignalEventArgs(this));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetAlarmValue1()
        {
            return this.m_SignalAttri.m_AlarmParam.m_Level1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAlarmValue1(float alarmValue)
        {
            // The call returns early when the value is unchanged, but no event is raised in either
            // case.
            if (this.m_SignalAttri.m_AlarmParam.m_Level1 == alarmValue)
            {
                return;
            }

            this.m_SignalAttri.m_AlarmParam.m_Level1 = alarmValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetAlarmValue2()
        {
            return this.m_SignalAttri.m_AlarmParam.m_Level2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAlarmValue2(float dangerValue)
        {
            if (this.m_SignalAttri.m_AlarmParam.m_Level2 == dangerValue)
            {
                return;
            }

            this.m_SignalAttri.m_AlarmParam.m_Level2 = dangerValue;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetAlarmType()
        {
            return this.m_SignalAttri.m_AlarmParam.m_AlarmType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAlarmType(int alarmType)
        {
            if(this.m_SignalAttri.m_AlarmParam.m_AlarmType == alarmType)
            {
                return;
            }
            // The value is stored through a byte cast, so in the default unchecked context 256 is
            // stored as 0 and 300 as 44.
            this.m_SignalAttri.m_AlarmParam.m_AlarmType = (byte)alarmType;

        }

        /// <summary>
        /// tY+xANCDzn4vx5IMnikp8w==
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // Buffer counts and the data buffer are cleared first, before the jump-data settings
            // are recalculated below.
            this.InitMemoryBufferCount();

            if (this.m_DataBuffer != null)
            {
                this.m_DataBuffer.Reset();
            }

            bool hasDelay = this.IsContinueSampleMode();
            float sampleFreq = this.GetSampleFreq();
            // Continuous sample mode is treated as having delay, and that choice together with the
            // frequency decides the jump ratio.
            int sampleRatio = PickupJumpData.CalJumpCount(sampleFreq, hasDelay);

            // With no jump-data helper there is nothing more to configure, even though the ratio
            // has already been computed.
            if (this.m_PickJumpData == null)
            {
                return;
            }

            // With delay, the analysis block stays at 1. Without delay, integer division is used:
            // a sample block of 1024 with a ratio of 4 gives 256, and a ratio larger than the
            // block gives 0.
            int analysisBlockSize = 1;
            if (!hasDelay)
            {
                int sampleBlockSize = this.GetSampleBlockSize();
                analysisBlockSize = sampleBlockSize / sampleRatio;
            }

            this.m_PickJumpData.SetJumpCount(sampleRatio, hasDelay, analysisBlockSize);
            // The helper's buffer is reset after its counts change, so old data is not read with
            // the new ratio.
            this.m_PickJumpData.ResetJumpDataBuffer();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearAssicate()
        {
            this.m_AssciateSignal = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAssicateSignal(Signal signal)
        {
            this.m_AssciateSignal = signal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual long ReadJumpDataFromFile(int nInstantIndex, long start, long count,out JUMPDATA[] jumpData)
        {
            // In realtime mode the result is always an empty array and 0, whichever way
            // m_IsRealTime is set. Outside realtime mode the read is delegated to the associated
            // signal, if one exists.
            if(this.IsRealTime())
            {
                jumpData = new JUMPDATA[0];
                if(!this.m_SignalAttri.m_IsRealTime)
                    return 0;
            }
            else
            {
                if(this.m_AssciateSignal==null)
                {
                    jumpData = new JUMPDATA[0];
                    return 0;
                }
                return this.m_AssciateSignal.ReadJumpDataFromFile(nInstantIndex, start, count, out jumpData);                
            }
            return 0;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual long CalXData(long start, long count, ref float[] lstXData)
        {
            // The array is replaced only when it is null or too short. A longer array is reused,
            // and any slots past count keep their old values.
            if (lstXData == null)
            {
                lstXData = new float[count];
            }
            else if (lstXData.Length < count)
            {
                lstXData = new float[count];
            }
            // Clock mode 0 produces seconds. For example, start 100 at 1000 Hz gives 0.1, 0.101,
            // 0.102 and so on.
            if (this.GetSampleClockMode() == 0)
            {
                float sampleFreq = this.GetSampleFreq();
                double dstart = start / sampleFreq;
                double tick = 1 / sampleFreq;
                for (long i = 0; i < count; i++)
                {
                    lstXData[i] = (float)(dstart + i * tick);
                }
            }
            else
            {
                // This loop writes count index values from slot zero, labelling sample start + i
                // as start + i + 1, like the time branch.
                for (long i = 0; i < count; i++)
                {
                    lstXData[i] = start + i + 1;
                }
            }
            // The return value is the number of values written, not the array length.
            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long CalXData(long start, long count, ref double[] lstXData,int offset = 0)
        {
            // When count is 0 the method returns at once, so a null array stays null.
            if (count == 0)
            {
                return 0;
            }
            if (lstXData == null)
            {
                lstXData = new double[count + offset];
            }
            else if (lstXData.Length < count + offset)
            {
                // Growing the array keeps the existing contents. BlockCopy counts bytes, so the
                // length is multiplied by 8, the size of a double.
                double[] lstTmp = new double[count + offset];
                Buffer.BlockCopy(lstXData, 0, lstTmp, 0, lstXData.Length * 8);
                lstXData = lstTmp;
            }
            // From here count holds the exclusive end index, so the method returns start + count.
            // For example, start 100 and count 50 returns 150.
            count = start + count;
            if (this.GetSampleClockMode() == 0)
            {
                float sampleFreq = this.GetSampleFreq();
                double tick = 1 / sampleFreq;

                for (long i = start; i < count; i++)
                {
                    // Slot offset receives sample start, so start 100 at 1000 Hz writes 0.1 first.
                    lstXData[i - start + offset] = i * tick;
                }
            }
            else
            {
                for (long i = start; i < count; i++)
                {
                    // Index mode is one-based, so sample start is labelled start + 1.
                    lstXData[i - start + offset] = i + 1;
                }
            }
            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ParseData(long count, byte[] sourceData, ref float[] lstTmp, ref double[] desData, int offset)
        {
            // A count of zero or less leaves desData untouched.
            if (count>0)
            {
                // lstTmp is scratch space that the caller keeps across calls, and it is grown only
                // when it is too short.
                if (lstTmp == null || lstTmp.Length < count)
                {
                    lstTmp = new float[count];
                }
                // The first 4 * count bytes are read as floats, so sourceData must hold at least
                // that many bytes. desData is not resized, so it must already hold offset + count
                // slots.
                Buffer.BlockCopy(sourceData,
                                 0,
                                 lstTmp,
                                 0,
                                 4 * (int)count);

                // The identity case skips the arithmetic. Otherwise each value is raw * ACoief +
                // OffsetCoief; for example, raw 2.0 with 0.5 and 1 gives 2.0.
                if (m_SignalAttri.m_ACoief == 1.0f && m_SignalAttri.m_OffsetCoief == 0)
                {
                    for (long i = 0; i < count; i++)
                    {
                        desData[i + offset] = lstTmp[i];
                    }
                }
                else
                {
                    if (m_SignalAttri.m_OffsetCoief == 0)
                    {
                        for (long i = 0; i < count; i++)
                        {
                            desData[i + offset] = lstTmp[i] * m_SignalAttri.m_ACoief;
                        }
                    }
                    else
                    {
                        for (long i = 0; i < count; i++)
                        {
                            desData[i + offset] = lstTmp[i] * m_SignalAttri.m_ACoief+ m_SignalAttri.m_OffsetCoief;
                        }
                    }
                }  
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long CalXData(int signalType, string signalSerial, long start, long count, ref float[] lstXData)
        {
            return this.CalXData(start, count, ref lstXData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetSampleEventInfo(int intantIndex, long start, long count, out List<SampleEvent> lstSampleEvent)
        {
            // In realtime mode, the attribute flag chooses the source: when it is false, events
            // come from m_EventCollect using the sample frequency, and when it is true, they come
            // from the associated signal. Outside realtime mode the result is always empty with
            // false.
            if (this.IsRealTime())
            {
                if (!this.m_SignalAttri.m_IsRealTime)
                {
                    if (this.m_EventCollect == null)
                    {
                        lstSampleEvent = new List<SampleEvent>();
                        return false;
                    }
                    return this.m_EventCollect.GetSampleEventInfo(this.GetSampleFreq(),intantIndex, start, count, out lstSampleEvent);
                }
                if (this.m_AssciateSignal == null)
                {
                    lstSampleEvent = new List<SampleEvent>();
                    return false;
                }
                return this.m_AssciateSignal.GetSampleEventInfo(intantIndex, start, count, out lstSampleEvent);
            }
            else
            {
                lstSampleEvent = new List<SampleEvent>();
                return false;
            }
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetAllDataInfo(out List<DATAPOS> lstSaveDataInfo)
        {
            // In realtime mode the associated signal answers. Otherwise m_SampleDataCollect
            // answers, using the sample frequency. The out list is empty, never null, when the
            // source is missing.
            if (this.IsRealTime())
            {
                if (this.m_AssciateSignal != null)
                {
                    this.m_AssciateSignal.GetAllDataInfo(out lstSaveDataInfo);
                    return;
                }
                else
                {
                    lstSaveDataInfo = new List<DATAPOS>();
                    return;
                }
            }
            else
            {
                if (this.m_SampleDataCollect != null)
                {
                    lstSaveDataInfo =  this.m_SampleDataCollect.GetAllDataInfo(this.GetSampleFreq());
                    return;
                }
                else
                {
                    lstSaveDataInfo = new List<DATAPOS>();
                    return;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetNoDataInfo(long start, long count, out List<DATAPOS> lstNoDataInfo)
        {
            // The routing matches GetAllDataInfo, and false together with an empty list means
            // there was no source to ask.
            if (this.IsRealTime())
            {
                if (this.m_AssciateSignal == null)
                {
                    lstNoDataInfo = new List<DATAPOS>();
                    return false;
                }
                return this.m_AssciateSignal.GetNoDataInfo(start,count,out lstNoDataInfo);
            }
            else
            {
                if (this.m_SampleDataCollect == null)
                {
                    lstNoDataInfo = new List<DATAPOS>();
                    return false;
                }
                return this.m_SampleDataCollect.GetInvalidRangeInfo(this.GetSampleFreq(),start, count,out lstNoDataInfo);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<SUPERADD_SAMPLEPOS> GetSuperAddInfo()
        {
            // The routing matches GetAllDataInfo, and a fresh empty list is returned when no
            // source exists.
            if (this.IsRealTime())
            {
                if (this.m_AssciateSignal != null)
                {
                    return this.m_AssciateSignal.GetSuperAddInfo();
                }
                else
                {
                    return new List<SUPERADD_SAMPLEPOS>();
                }
            }
            else
            {
                if (this.m_SampleDataCollect != null)
                {
                    return this.m_SampleDataCollect.GetSuperAddInfo();
                }
                else
                {
                    return new List<SUPERADD_SAMPLEPOS>();
                }
            }
        }

        /// <summary>
        /// Pkl2i8z2urwRgDhUgFTwPQ==
        /// </summary>
        /// <param name="time">kTg4vlwlLRvZYu0qrmupmw==</param>
        /// <param name="value">fk6QU97eBisJIDEs5f45Bg==</param>
        /// <param name="nAbType">hRAgEctLXf2WwLElK7FrVw==</param>
        /// <param name="pos"></param>
        /// <param name="uSecond">cqDdTdm3a6p5Q3rMMpOwjw==</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual DateTime GetValueTime(long time, double value, int nAbType, out int uSecond,long pos = 0)
        {
            // Realtime queries go to the associated signal when one is set; otherwise the time is
            // computed as an offset in seconds from the begin time (time, in DateTime binary form).
            if (this.IsRealTime())
            {
                if (this.m_AssciateSignal != null)
                {
                    return this.m_AssciateSignal.GetValueTime(time, value, nAbType,out uSecond, pos);
                }
                // uSecond takes the third to sixth decimals of value. For example, 1.2345678 gives
                // tmp of about 234.5678, which is truncated to about 567.
                double tmp = (value - (long)value) * 1000;
                uSecond = (int)((tmp - (long)tmp) * 1000);
                // The full fractional seconds are added, not only whole milliseconds.
                return DateTime.FromBinary(time).AddSeconds(value);
            }
            else
            {
                // value is truncated to whole milliseconds first, so 1.2345678 becomes 1.234
                // before uSecond and the time are derived.
                value = (long)(value * 1000) / 1000d;
                double tmp = (value - (long)value) * 1000;
                uSecond = (int)((tmp - (long)tmp) * 1000);
                if (this.m_SampleDataCollect != null)
                {
                    // The collector maps the offset against its own records. The begin-time plus
                    // offset calculation below is used only when no collector is set.
                    return this.m_SampleDataCollect.GetValueTime(time, value);
                }
                return DateTime.FromBinary(time).AddSeconds(value);
            }
        }
    }
}
