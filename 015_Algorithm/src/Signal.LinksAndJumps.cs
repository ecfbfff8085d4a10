/*
 * Converts relative offsets into absolute times, raises the data-changed, data-type and closed
 * events, clones and links signals, and sizes the data buffer cache. It also reads pre-reduced
 * max/min "jump" data for display. Real-time signals pass time lookups to the signal stored in
 * m_AssciateSignal, which LinkAssicate or Clone sets. ReadJumpOriginData chains the jump helpers:
 * it gets the segment length from PickupJumpData.CalJumpCount, then the start index and count from
 * CalStartJumpIndex and CalReadJumpCount, decodes the bytes from m_DataOperator, sets time
 * positions with CalXJumpData and thins the result with ValidationJumpData. In non-continuous
 * sample mode, the jump entries are laid out per instant, with GetSampleBlockSize()/jumpDataCount
 * entries each.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    public partial class Signal : ISignalInfoQuery
    {
        /// <summary>
        /// 根据指定相对时间求值对应的绝对时间
        /// </summary>
        /// <param name="lstpos">采点信息列表</param>
        /// <param name="time">数据起始绝对时间</param>
        /// <param name="value">求值的相对时间值</param>
        /// <param name="nAbType">偏移量单位类型（s,ms,ns）</param>
        /// <param name="uSecond">微秒数（如果时间最精度为微秒且没有采点信息时，可能有>1的时间小数部分，此参数保存此部分数据，单位微秒）</param>
        /// <param name="pos">此value对应的数据存储位置</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual DateTime GetValueTime(List<SUPERADD_SAMPLEPOS> lstpos, long time, double value, int nAbType, out int uSecond, long pos = 0)
        {
            double tempUsecond;
            DateTime timeSam;
            if (IsRealTime())
            {
                //实时数据不包含采点信息，以信号链接的映射信号为准
                if (m_AssciateSignal != null)
                {
                    // A linked signal takes over completely, including the uSecond output, so
                    // lstpos and pos are passed through unchanged.
                    return m_AssciateSignal.GetValueTime(lstpos, time, value, nAbType, out uSecond, pos);
                }
                // The fractional seconds times 1000 give milliseconds with a remainder. For
                // example, value = 1.2345678 gives tempUsecond = 234.5678.
                tempUsecond = (value - (long)value) * 1000;
                // The sub-millisecond remainder is turned into whole microseconds: 0.5678 * 1000
                // gives uSecond = 567 in the example.
                uSecond = (int)((tempUsecond - (long)tempUsecond) * 1000);
                // The offset is truncated to whole milliseconds (1.2345678 becomes 1.234), so the
                // microsecond part is reported only through uSecond.
                value = (long)(value * 1000) / 1000.0;
                // time is a DateTime in its ToBinary form, not a tick count that can be added to
                // directly.
                timeSam = DateTime.FromBinary(time);
                return timeSam.AddSeconds(value);
            }
            else  //返回时间+相对时间
            {
                // The same microsecond split as the real-time branch, but value itself is not
                // truncated here.
                double tempUsec = (value - (long)value) * 1000;
                uSecond = (int)((tempUsec - (long)tempUsec) * 1000);
                if (m_SampleDataCollect != null)
                {
                    // With a sample data collection attached, the sample position list drives the
                    // conversion; pos is not used on this path.
                    return CDataCollect.GetValueTime(lstpos, time, value);
                }
                return DateTime.FromBinary(time).AddSeconds(value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool GetGPSRelativelyTime(long lGPSTime, out double dValue)
        {
            // The base class has no GPS mapping, so it always returns false with a zero offset.
            dValue = 0;
            return false;
        }

        /// <summary>
        /// 根据信号类型触发数据变化通知
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FireDataChangedEvent(bool isIgnoreSignalStatus = false)
        {
            // Unless the caller forces it, nothing is raised while the signal status is off.
            if (isIgnoreSignalStatus == false && !IsSignalStatusON())
            {
                return;
            }

            // A handler that throws is logged as a warning instead of propagating. Any handlers
            // after it in the multicast list are not called for this event.
            try
            {
                DataChangedEventArgs signalArgs = new DataChangedEventArgs(this);
                if (EventDataChanged != null)
                {
                    EventDataChanged(this, signalArgs);
                }
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog("Algorithm.Signal.FireDataChangedEvent\t" + ex.Message + "\r\n" + ex.StackTrace, ObdeVio.Utility.LogLevel.Warn);
            }
        }

        /// <summary>
        /// 判断是否是否存在有效的算法关联
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExistFireDataChangedEvent()
        {
            // True when at least one handler is subscribed, which means some algorithm listens to
            // this signal's data changes.
            if (EventDataChanged != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 信号名
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Lists and debug views show the signal by its name.
            return GetName();
        }

        #region 信号克隆，用于克隆相同属性的信号
        /// <summary>
        /// Builds a new instance of the same runtime type, which needs a parameterless constructor.
        /// It copies the attributes, message name, detail and header, and can attach the clone to
        /// the query and collections in passParam.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Signal Clone(PassParam passParam)
        {
            Signal signal = (Signal)Activator.CreateInstance(this.GetType());
            if (passParam != null)
            {
                if (passParam.isAssciate)
                {
                    // Only this signal's link is set here, so its real-time time lookups now go to
                    // the clone. The clone's own m_AssciateSignal is not set.
                    m_AssciateSignal = signal;  //互相关联
                }
                signal.m_Query = passParam.query; //互相关联
                signal.m_SampleDataCollect = passParam.datacollect;
                signal.m_EventCollect = passParam.eventcollect;
            }
            // Attributes and header are cloned rather than shared, so later edits to the clone do
            // not reach this signal; a null header stays null.
            signal.m_SignalAttri = m_SignalAttri.Clone();
            signal.m_strMessageName = m_strMessageName;
            signal.SetSignalDetail(GetSignalDetail());
            signal.m_Header = m_Header == null ? null : m_Header.Clone();
            return signal;
        }
        #endregion

        #region 关联实时信号

        /// <summary>
        /// 关联实时信号,一对一映射关系
        /// </summary>
        /// <param name="signal">实时信号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LinkAssicate(Signal signal)
        {
            // The link is refused, and the old link kept, when the signal types differ. A matching
            // signal replaces any earlier link, keeping a single one-to-one mapping.
            if (signal.GetSignalType() != GetSignalType())
            {
                return false;
            }
            m_AssciateSignal = signal;
            return true;
        }
        #endregion

        /// <summary>
        /// 停止采样（为离线信号优化测试，切换信号，释放当前数据，下次访问重新读数）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopSample()
        {
            // Only offline data is dropped, so the next access reads from the file again; a
            // real-time buffer is kept.
            if (!m_SignalAttri.m_IsRealTime)
            {
                m_DataBuffer.Clear();
            }
        }

        /// <summary>
        /// 设定该信号是否为在线状态，动态切换信号状态（1.0.0.11版本针对于实时信号有作用）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetOnLineStatus(bool isOnLineStatus)
        {
            // This flag is also what StopSample checks, so switching a signal online stops
            // StopSample from clearing its buffer.
            m_SignalAttri.m_IsRealTime = isOnLineStatus;
        }

        /// <summary>
        /// Switches the buffer's block data type. EventDataTypeChanged is raised only when the type
        /// actually changes; setting the same type is a no-op.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeDataType(int nDataType)
        {
            int temp = m_DataBuffer.GetBlockDataType();
            if (nDataType == temp)
            {
                return;
            }
            m_DataBuffer.SetBlockDataType(nDataType);
            if (EventDataTypeChanged != null)
            {
                EventDataTypeChanged(this, new SignalEventArgs(this));
            }
        }

        /// <summary>
        /// 初始化信号缓冲区大小，目的减少读文时间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void InitMemoryBufferCount()
        {
            int nCacheCount;
            int splitBlockCount;
            if (m_DataBuffer.IsSerialShowData())
            {
                // The serial cache count comes from the query, or is 1024 without one. It is
                // rounded down to a multiple of 4 and kept at no less than 1024: 3003 becomes
                // 3000, and 1000 is raised to 1024.
                nCacheCount = 1024;
                if (m_Query != null)
                {
                    nCacheCount = m_Query.GetSerialBufferCount();
                }
                nCacheCount = nCacheCount / 4 * 4;
                if (nCacheCount < 1024)
                {
                    nCacheCount = 1024;
                }
                m_DataBuffer.SetSerialBufferSize(nCacheCount, 0, false);
            }
            else if (m_DataBuffer.IsBlockSerial())
            {
                // Block mode defaults to 200 cached blocks. Each block holds the analysis block
                // size, but at least the minimum block size, at 8 bytes per point.
                nCacheCount = 200;
                if (m_Query != null)
                {
                    nCacheCount = m_Query.GetBlockBufferCount();
                }
                int nCount = GetAnalysisBlockSize();
                int nMinCount = GetMinBlockSize();
                if (nCount < nMinCount)
                {
                    nCount = nMinCount;
                }
                int nBlockBytes = nCount * 4 * 2;
                // The whole block cache is capped at 1572864 bytes (1.5 MiB). For example, 4096
                // points give 32768-byte blocks, so 200 blocks are cut to 48; at least 2 blocks
                // are always kept.
                if (nBlockBytes * nCacheCount > 1572864)
                {
                    nCacheCount = 1572864 / nBlockBytes;
                }
                if (nCacheCount < 2)
                {
                    nCacheCount = 2;
                }
                splitBlockCount = m_DataBuffer.GetBlockSplitCount();
                m_DataBuffer.SetBlockBufferSize(nCacheCount, splitBlockCount);
            }
            else if (m_DataBuffer.IsFrameSerial())
            {
                // Frame mode takes the serial buffer count as is, without the rounding or the
                // minimum applied in serial mode.
                nCacheCount = 1024;
                if (m_Query != null)
                {
                    nCacheCount = m_Query.GetSerialBufferCount();
                }
                m_DataBuffer.SetFrameBufferSize(nCacheCount);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSampleTotalDataCount(long maxTotalCount)
        {
            // m_Header must not be null here, even though Clone allows a null header; the
            // attribute and header totals are kept equal.
            m_SignalAttri.m_TotalDataCount = maxTotalCount;
            m_Header.m_TotalDataCount = maxTotalCount;
        }

        /// <summary>
        /// 获取参数值（如报警值）
        /// </summary>
        /// <param name="paramName">参数名</param>
        /// <param name="param">参数，针对于存在的报警值</param>
        /// <param name="value">参数值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool GetParamValue(string paramName, object param, out object value)
        {
            // The base class knows no parameters, so every lookup fails with a null value.
            value = null;
            return false;
        }

        /// <summary>
        /// 设置参数值
        /// </summary>
        /// <param name="paramName">参数名</param>
        /// <param name="value">参数值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool SetParamValue(string paramName, object value)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetParamValue(int signalType, string signalSerial, string paramName, out object val)
        {
            // signalType and signalSerial are ignored; the call forwards to the name-based lookup
            // with a null param.
            return GetParamValue(paramName, null, out val);
        }

        /// <summary>
        /// 判断此信号能否设置走源信号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSignalCanSetSource(Signal desSignal)
        {
            // A signal can never be its own source. Without a parent algorithm any other signal is
            // allowed; with one, the parent must already list desSignal as a link source.
            if (desSignal == this)
            {
                return false;
            }
            if (m_ParentAlgo == null || m_ParentAlgo.IsExistLinkSourceSignal(desSignal))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取与本信号关联的走源信号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Signal> GetSourceSignals()
        {
            // A new list is returned, so callers can change it without touching the parent
            // algorithm's collection. It is empty when there is no parent.
            List<Signal> lstSignal = new List<Signal>();
            if (m_ParentAlgo != null)
            {
                lstSignal.AddRange(m_ParentAlgo.SourceSignals);
            }
            return lstSignal;
        }

        /// <summary>
        /// 获取与本信号关联的目标信号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Signal> GetDesSignals()
        {
            List<Signal> lstSignal = new List<Signal>();
            if (m_ParentAlgo != null)
            {
                lstSignal.AddRange(m_ParentAlgo.DesSignals);
            }
            return lstSignal;
        }

        /// <summary>
        /// 计算开始下标的垮间下标
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected long CalStartJumpIndex(int nInstantIndex, int jumpDataCount, long start)
        {
            long startSecond;
            int allCount, countSecond;
            // The first jump segment covers start values up to jumpDataCount. For jumpDataCount =
            // 100, start = 350 gives (350 - 100) / 100 = 2, and start = 150 gives 1 at integer
            // division, 50/100 = 0.
            startSecond = 0;
            if (start > jumpDataCount)
            {
                startSecond = (start - jumpDataCount) / jumpDataCount;
            }
            if (!IsContinueSampleMode())
            {
                //采用非线性采样数据预取
                allCount = GetSampleBlockSize();
                // In non-continuous mode each instant holds allCount/jumpDataCount segments. The
                // index is clamped inside one instant and then offset to that instant's slice:
                // with a block of 1000, instant 3 and start 350, the result is 2 + 10 * 3 = 32.
                countSecond = allCount / jumpDataCount;
                if (startSecond >= countSecond)  //防止越界
                {
                    startSecond = countSecond - 1;
                }
                startSecond += countSecond * nInstantIndex;
            }
            // If the block is shorter than one segment, countSecond is 0, the clamp gives -1, and
            // this final check brings it back to 0.
            if (startSecond < 0)  //开始下标为0
            {
                startSecond = 0;
            }
            return startSecond;
        }

        /// <summary>
        /// 计算读取跨间数据的个数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected long CalReadJumpCount(int nInstantIndex, int jumpDataCount, long start, long count)
        {
            long readSize;
            int countSecond;
            long startSecond;
            // One extra segment is read unless start + count ends exactly on a segment boundary.
            // For jumpDataCount = 100, start = 350 and count = 500, 5 becomes 6; the result is
            // never below 1.
            readSize = count / jumpDataCount;
            bool test = (start + count) % jumpDataCount == 0;
            if (!test)
            {
                readSize++;
            }
            if (readSize <= 0)
            {
                readSize = 1;
            }
            if (!IsContinueSampleMode())
            {
                // startSecond is worked out again here without the instant offset, so the clamp
                // keeps the read inside a single instant. With 10 segments per instant and
                // startSecond = 2, a readSize of 9 is cut to 8.
                countSecond = GetSampleBlockSize() / jumpDataCount;
                startSecond = 0;
                if (start > jumpDataCount)
                {
                    startSecond = (start - jumpDataCount) / jumpDataCount;
                }
                if (startSecond >= countSecond)  //防止越界
                {
                    startSecond = countSecond - 1;
                }
                if (startSecond + readSize > countSecond)
                {
                    readSize = countSecond - startSecond;
                }
                if (readSize <= 0)
                {
                    readSize = 1;
                }
            }
            return readSize;
        }

        /// <summary>
        /// 计算横间数据，用于数据优化显示
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CalXJumpData(int jumpDataCount, int nInstantIndex, long startIndex, int count, JUMPDATA[] jumpData)
        {
            float SampFreq = GetSampleFreq();
            if (!IsContinueSampleMode())
            {
                int nDataCount = GetSampleBlockSize();
                int dataCount = nDataCount / jumpDataCount;   //每段的最大数据个数
                // The absolute jump index is turned back into an index within the instant, so the
                // time axis restarts for each instant.
                startIndex = startIndex - dataCount * nInstantIndex;
            }

            for (int i = 0; i < count; i++)
            {
                // Each entry is stamped with the time of the last sample in its segment. For
                // jumpDataCount = 100 at 1000 Hz, local index 2 gives (3 * 100 - 1) / 1000 = 0.299
                // s.
                jumpData[i].fltPos = ((startIndex + 1 + i) * jumpDataCount - 1) / SampFreq;
            }
        }

        /// <summary>
        /// 读取跨间数据
        /// </summary>
        /// <param name="jumpData">读文跨间数据</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected long ReadJumpOriginData(int dataIndex, int nInstantIndex, long start, long count, out JUMPDATA[] jumpData)
        {
            byte[] buffer;
            int jumpDataCount;
            long readIndex;
            long readSize;
            float[] val;
            int i;
            jumpDataCount = PickupJumpData.CalJumpCount(GetSampleFreq(), IsContinueSampleMode());
            readIndex = CalStartJumpIndex(nInstantIndex, jumpDataCount, start);
            readSize = CalReadJumpCount(nInstantIndex, jumpDataCount, start, count);

            // With no data operator, or when the read yields one entry or fewer, an empty array
            // and 0 are returned.
            if (m_DataOperator == null)
            {
                jumpData = new JUMPDATA[0];
                return 0;
            }
            readSize = m_DataOperator.ReadJumpData(dataIndex, readIndex, readSize, out buffer);
            if (readSize <= 1)
            {
                jumpData = new JUMPDATA[0];
                return 0;
            }

            // Each entry must be exactly 8 bytes, two floats stored max first and then min; any
            // other length means a bad read and throws.
            if (buffer.Length != readSize * 4 * 2)
            {
                throw new Exception("读文错误");
            }
            jumpData = new JUMPDATA[readSize];
            val = new float[2];
            for (i = 0; i < readSize; i++)
            {
                Buffer.BlockCopy(buffer, i * 8, val, 0, 8);
                jumpData[i].fltMax = val[0];
                jumpData[i].fltMin = val[1];
                // nIndex keeps the absolute jump index, including the instant offset, while fltPos
                // uses the index within the instant.
                jumpData[i].nIndex = (int)(readIndex + i);
            }

            //时间轴生成
            CalXJumpData(jumpDataCount, nInstantIndex, readIndex, (int)readSize, jumpData);

            //验证Jump数据是否符合显示需求
            jumpData = ValidationJumpData(jumpData);

            // The returned count is taken after thinning, so it can be less than readSize.
            return jumpData.Length;
        }

        /// <summary>
        /// 验证jump读文数据是否可以直接使用（防止文件过大，应同一时间轴下最大值与最小值覆盖的时间差距过大）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JUMPDATA[] ValidationJumpData(JUMPDATA[] sourceData)
        {
            int jumpDataCount;
            int resultCount;
            int srcCount;
            int jumpDataStep;
            int i, j, k;
            JUMPDATA[] resultData;

            // Arrays of up to 2000 entries are returned unchanged, as the same array. Larger
            // arrays are merged in groups of jumpDataStep entries, keeping the first entry on its
            // own.
            jumpDataCount = 2000;
            srcCount = sourceData.Length;

            jumpDataStep = 1;
            if (srcCount > jumpDataCount)
            {
                // For 5000 entries, 4999 / 2000 = 2, and since 5000 % 2000 is not 0 the step
                // becomes 3. For 3000 entries the quotient is 1, so the step is forced to 2.
                jumpDataStep = (srcCount - 1) / jumpDataCount;
                if (jumpDataStep > 1)
                {
                    if (srcCount % jumpDataCount != 0)
                    {
                        jumpDataStep++;
                    }
                }
                else
                {
                    jumpDataStep = 2;
                }
            }

            if (jumpDataStep > 1)
            {
                //调整数量
                resultCount = (srcCount - 1) / jumpDataStep + 1;
                if ((srcCount - 1) % jumpDataStep != 0)
                {
                    resultCount++;
                }
                resultData = new JUMPDATA[resultCount];

                //赋值
                resultData[0] = sourceData[0];

                for (i = 1, j = 1; j < srcCount; i++)
                {
                    // The last group is shortened to the entries that are left, so reads never go
                    // past the end of sourceData.
                    if (j + jumpDataStep > srcCount)
                    {
                        jumpDataStep = srcCount - j;
                    }
                    resultData[i] = sourceData[j];

                    //将slave的数据打包入master,这里需要做极值判断
                    for (k = 0; k < jumpDataStep; k++)
                    {
                        // A merged entry keeps nIndex from the first entry of its group and fltPos
                        // from the last one. It takes the largest max and the smallest min across
                        // the group, so peaks are not lost.
                        resultData[i].fltPos = sourceData[j + k].fltPos;
                        if (resultData[i].fltMax < sourceData[j + k].fltMax)
                        {
                            resultData[i].fltMax = sourceData[j + k].fltMax;
                        }
                        if (resultData[i].fltMin > sourceData[j + k].fltMin)
                        {
                            resultData[i].fltMin = sourceData[j + k].fltMin;
                        }
                    }
                    j += jumpDataStep;
                }

                sourceData = null;
                sourceData = resultData;
            }

            return sourceData;
        }

        /// <summary>
        /// 停止分析，释放所有的信号资源，终止算法分析正在读取的文件操作
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Close()
        {
            // Closing only notifies subscribers through EventSignalClosed; it always returns true.
            if (EventSignalClosed != null)
            {
                EventSignalClosed(this, new SignalEventArgs(this));
            }
            return true;
        }

        /// <summary>
        /// The base implementation always reports a data index of 0.
        /// </summary>
        public virtual int GetDataIndex()
        {
            return 0;
        }
    }
}
