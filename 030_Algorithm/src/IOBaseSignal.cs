/*
 * Drives one bit of a digital IO output from incoming signal data, or, when the hardware config
 * enables grating mode, latches an alarm from several source signals and forces that bit low.
 * UpdateIOChAttri loads the channel settings and SetBindSignal subscribes the data-changed
 * handlers. PrepareSample resets the trigger, hold and alarm state before sampling. Each handler
 * reads only the data not yet consumed through m_ProcessData and detects the first crossing of the
 * trigger level. It then calls WriteIOValue or WriteIOLowValue, which store this signal's level
 * and send one byte built from every output sibling in the parent algorithm's DesSignals. Grating
 * mode needs UpdateIOChAttri to run before SetBindSignal, because SetIOAlarmInfo reads the stored
 * m_HardChannel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObdeVio;
using Channel;

namespace Algorithm
{
    /// <summary>
    /// IO信号基类
    /// </summary>
    public class IOBaseSignal : HardWareSignal
    {
        /// <summary>
        /// 格式：报警信号导出文件
        /// </summary>
        string AlarmExportPath = System.IO.Path.Combine(Utility.LogDir, MultiLanguage.GetText(51301));
        /// <summary>
        /// 是否设置过IO值（后续信号为默认的IO输入信号，不进行状态操作）
        /// </summary>
        protected bool m_bSetNewIOData;
        /// <summary>
        /// 上一次截取的时间末点(用来取数据)
        /// </summary>
        protected float m_fltLastTime;
        /// <summary>
        /// 当前值（用户关联其关联信号多次计算，状态传递）
        /// </summary>
        protected float m_NewData;
        /// <summary>
        /// 当前时间（用户关联其关联信号多次计算，状态传递）
        /// </summary>
        protected DateTime m_NewTime;
        /// <summary>
        /// 绑定的信号
        /// </summary>
        protected Signal m_BindSignal;
        /// <summary>
        /// 数据处理
        /// </summary>
        protected ProcessData m_ProcessData;
        /// <summary>
        /// 计算值是否满足需要(可能由保持时间保持之前的状态变化)
        /// </summary>
        protected bool m_bTrigStatus;
        /// <summary>
        /// 是否需要触发输出一个相反的值
        /// </summary>
        protected bool m_bRevert;
        /// <summary>
        /// 保持点数
        /// </summary>
        protected int m_nKeepCount;
        /// <summary>
        /// 写IO口
        /// </summary>
        protected IWriteIO m_WriteIO;
        /// <summary>
        /// 存储的源信号
        /// </summary>
        List<Signal> m_SourceSignals = new List<Signal>();
        /// <summary>
        /// 报警状态
        /// </summary>
        protected bool m_bAlarmStatus;
        /// <summary>
        /// 光栅报警通道
        /// </summary>
        protected List<IOAlarmChannel> m_lstIOAlarmChannel;
        /// <summary>
        /// 是否光栅系统
        /// </summary>
        protected bool m_bIsGratingSystem;
        /// <summary>
        /// 是否响应报警
        /// </summary>
        protected bool m_bAlarmRespone;
        /// <summary>
        /// 硬件通道
        /// </summary>
        HardChannel m_HardChannel;
        /// <summary>
        /// 构造函数
        /// </summary>
        public IOBaseSignal()
        {
            // The attribute and header objects are replaced with the IO-specific types so that the
            // casts in GetIOAttri and GetIOHeader succeed.
            m_SignalAttri = new IOChnAttri();
            m_Header = new IOHeader();
            m_ProcessData = new ProcessData();

            m_bTrigStatus = false;
            m_bRevert = false;
            m_nKeepCount = 0;
            
            // The attribute and the header both carry SIGNAL_IO so they report the same type.
            m_SignalAttri.m_SignalType = (int)SignalType.SIGNAL_IO;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            m_bAlarmStatus = false;
            m_bAlarmRespone = false;
            m_lstIOAlarmChannel = new List<IOAlarmChannel>();
            // Grating mode is read once here from the hardware config and is fixed for this
            // instance. Only the value 1 enables it; a missing key defaults to 0, which is normal
            // mode.
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            m_bIsGratingSystem = ini.ReadInt("SystemParameter", "IsGratingSystem", 0) == 1;
            if (m_bIsGratingSystem)
            {
                m_SourceSignals = new List<Signal>();
            }
        }
        /// <summary>
        /// 解除绑定的信号
        /// </summary>
        public void RemoveBindSignal()
        {
            // Removal works with a new delegate instance because delegate equality compares the
            // target and the method, so this detaches the handler added in SetBindSignal.
            if (m_BindSignal != null)
            {
                m_BindSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(signal_EventDataChanged);
            };
            // The grating handler is also detached from every alarm channel signal, so that
            // rebinding does not subscribe the same handler twice.
            if (m_lstIOAlarmChannel.Count > 0)
            {
                foreach (IOAlarmChannel infoEx in m_lstIOAlarmChannel)
                {
                    if (infoEx.m_Signal != null)
                    {
                        infoEx.m_Signal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(gratingSignal_EventDataChanged);
                    }
                }
            }
        }
        /// <summary>
        /// 设置绑定的信号
        /// </summary>
        /// <param name="lstSignal">信号</param>
        /// <param name="writeIO">写Io口</param>
        public void SetBindSignal(List<Signal> lstSignal, IWriteIO writeIO)
        {
            // The writer is stored before any rebinding so that later writes reach this port.
            m_WriteIO = writeIO;
            // Old subscriptions are dropped first, so that repeated calls do not stack handlers on
            // the same signals.
            RemoveBindSignal();
            
            if (m_bIsGratingSystem)
            {
                // Grating mode rebuilds the alarm channel list from lstSignal using the trigger
                // parameters of m_HardChannel.
                SetIOAlarmInfo(lstSignal);
                m_SourceSignals.Clear();
                if (m_lstIOAlarmChannel.Count > 0)
                {
                    foreach (IOAlarmChannel Ex in m_lstIOAlarmChannel)
                    {
                        if (Ex.m_Signal!=null)
                        {
                            Ex.m_Signal.EventDataChanged += new EventHandler<DataChangedEventArgs>(gratingSignal_EventDataChanged);
                            // m_SourceSignals collects the non-null channel signals. GetSyncPos
                            // uses it to find the data positions that all of these signals share.
                            m_SourceSignals.Add(Ex.m_Signal);
                        }
                        // Every channel's overlap buffer is reset, including channels whose signal
                        // is null, so no old partial block is carried over.
                        Ex.m_BlockData.ReSet();
                    }
                }

            }
            else
            {
                // Normal mode uses the first list element only, so the list must hold at least one
                // entry. A null first entry leaves the signal unbound and no handler is attached.
                m_BindSignal = lstSignal[0];

                if (m_BindSignal != null)
                {
                    m_BindSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(signal_EventDataChanged);
                }
            }
        }
        /// <summary>
        /// 处理统计数据
        /// </summary>
        /// <param name="signal">信号</param>
        void DealStatSignal(Signal signal)
        {
            // The statistic data are read by time, from the cursor m_fltLastTime up to the newest
            // time in the buffer.
            float fltTime = (float)signal.GetStatBufferMaxTime();
            float[] YData = null;
            float[] XData = null;
            List<float[]> ZData = null;//区分统计趋势数据
            //读取统计数据
            int nCount = signal.ReadStatDataFromBuffer(0, m_fltLastTime, fltTime, out YData, out XData, out ZData);//ZData为null
            // When no new points arrive, the cursor and the trigger state stay unchanged.
            if (nCount == 0)
            {
                return;
            }
            //处理统计数据
            m_fltLastTime = fltTime;

            //获取IO通道属性
            IOChnAttri ioAttri = GetIOAttri();
            // bTrigStatus starts at the current state, and the loop looks only for the first
            // sample that would flip it.
            bool bTrigStatus = m_bTrigStatus;

            // IO and switch inputs trigger on exact equality with the trigger level. For example,
            // with level 1 and an idle state, samples 0,0,1 set the trigger at the third sample.
            // Once triggered, the first sample other than 1 clears it.
            if (signal.GetSignalType() == (int)SignalType.SIGNAL_IO || signal.GetSignalType() == (int)SignalType.SIGNAL_SWITCH_INPUT)
            {
                for (int j = 0; j < YData.Length; j++)
                {
                    if (m_bTrigStatus && YData[j] != ioAttri.m_fltTriggerLevel)
                    {
                        bTrigStatus = false;
                        break;
                    }
                    else if (!m_bTrigStatus && YData[j] == ioAttri.m_fltTriggerLevel)
                    {
                        bTrigStatus = true;
                        break;
                    }
                }
            }
            else
            {
                // Analog values trigger at or above the level and clear below it. With level 5 and
                // an idle state, samples 3,4,6 set the trigger at 6.
                for (int j = 0; j < YData.Length; j++)
                {
                    if (m_bTrigStatus && YData[j] < ioAttri.m_fltTriggerLevel)
                    {
                        bTrigStatus = false;
                        break;
                    }
                    else if (!m_bTrigStatus && YData[j] >= ioAttri.m_fltTriggerLevel)
                    {
                        bTrigStatus = true;
                        break;
                    }
                }
            }

            //当输出模式为电平模式，如果当前采集状态与输出电平状态一致，说明触发正常被设置，此时因为保持时间，可能会有之前一个反相信号没有恢复，为了保持信号的连串，需要将其恢复出来
            if (ioAttri.m_nTrigMode == (int)ParamType.CP_EM_LEVEL)
            {
                // With no change in state, a pending revert writes the idle level once and clears
                // the flag. This ends the output that was held on the previous trigger.
                if (m_bTrigStatus == bTrigStatus)
                {
                    if (m_bRevert)
                    {
                        m_bRevert = false;
                        WriteIOValue(false, ioAttri.m_bTrigOutOne);
                    }
                }
                else
                {
                    if (bTrigStatus)
                    {
                        // Entering the triggered state marks that a revert to the idle level is
                        // owed on a later unchanged batch.
                        m_bRevert = true;
                    }
                    else
                    {
                        m_bRevert = false;
                    }
                    WriteIOValue(bTrigStatus, ioAttri.m_bTrigOutOne);
                    if (bTrigStatus == true)//需要保持时间
                    {
                        // To hold the triggered output, the time cursor skips ahead by the keep
                        // count converted to seconds with the sample rate. Data in that span is
                        // never examined.
                        m_fltLastTime += m_nKeepCount / signal.GetSampleFreq();
                    }
                }
                m_bTrigStatus = bTrigStatus;
            }
            //当输出模式为脉冲轮询模式，
            else
            {
                // Pulse mode writes on each change of state only, with no hold and no revert.
                if (m_bTrigStatus != bTrigStatus)
                {
                    WriteIOValue(bTrigStatus, ioAttri.m_bTrigOutOne);
                }
                m_bTrigStatus = bTrigStatus;
            }
        }

        /// <summary>
        /// 关联信号数据更改事件
        /// </summary>
        /// <param name="sender">信号</param>
        /// <param name="e">事件</param>
        void signal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            // When the machine controls the output, this handler leaves it alone.
            IOChnAttri ioAttri = GetIOAttri();
            if (ioAttri.m_bMacControl) //整机控制
            {
                return;
            }
            Signal signal = e.datachangesignal;
            // Only real-time data drives the output.
            if (signal == null || !signal.IsRealTime())
            {
                return;
            }
            // Events are processed only when both the type and the serial of the signal match the
            // configured source.
            if (signal.GetSignalType() != ioAttri.m_SourceSignalType || signal.GetSerialNumber() != ioAttri.m_SourceSerialNumber)
                return;

            try
            {
                // Statistic series are evaluated by time through DealStatSignal instead of by
                // sample position.
                if (signal.IsStatSerial())
                {
                    DealStatSignal(signal);
                    return;
                }
                //读取全部没处理的数据
                List<DATAPOS> lstPos;
                float[] aData = null;
                int nBlockID = 0;
                bool bHaveLostSection;
                // GetProcessData returns the unconsumed samples concatenated in aData, and lstPos
                // describes each section within them.
                bool bRet = m_ProcessData.GetProcessData(signal, ref aData, 0, out nBlockID, out lstPos, out bHaveLostSection, true);
                if (!bRet)
                {
                    return;
                }

                //更新已处理数据
                long iNewStart = lstPos[lstPos.Count - 1].nTotalDataPos + lstPos[lstPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(nBlockID, iNewStart);

                // j is the offset in aData where the current section begins. With sections of 100
                // and 50 points, sample k of the second section is aData[100 + k].
                bool bTrigStatus = m_bTrigStatus;
                bool bFind = false;
                int j = 0;

                if (signal.GetSignalType() == (int)SignalType.SIGNAL_IO || signal.GetSignalType() == (int)SignalType.SIGNAL_SWITCH_INPUT) //IO开关量信号,一个GetSampleFreq()数据需要时间
                {
                    for (int i = 0; i < lstPos.Count; i++)
                    {
                        int nCount = (int)lstPos[i].nPerDataCount;
                        for (int k = 0; k < nCount; k++)
                        {
                            if (m_bTrigStatus && aData[j + k] != ioAttri.m_fltTriggerLevel)
                            {
                                bTrigStatus = false;
                                bFind = true;
                                break;
                            }
                            else if (!m_bTrigStatus && aData[j + k] == ioAttri.m_fltTriggerLevel)
                            {
                                bTrigStatus = true;
                                bFind = true;
                                break;
                            }
                        }
                        // Only the first flip in the whole batch counts; samples after it are
                        // skipped, because the position was already set past the batch.
                        if (bFind)
                        {
                            break;
                        }
                        j += nCount;
                    }
                }
                else //模拟信号
                {
                    for (int i = 0; i < lstPos.Count; i++)
                    {
                        int nCount = (int)lstPos[i].nPerDataCount;
                        for (int k = 0; k < nCount; k++)
                        {
                            if (m_bTrigStatus && aData[j + k] < ioAttri.m_fltTriggerLevel)
                            {
                                bTrigStatus = false;
                                bFind = true;
                                break;
                            }
                            else if (!m_bTrigStatus && aData[j + k] >= ioAttri.m_fltTriggerLevel)
                            {
                                bTrigStatus = true;
                                bFind = true;
                                break;
                            }
                        }
                        if (bFind)
                        {
                            break;
                        }
                        j += nCount;
                    }
                }



                //当输出模式为电平模式，如果当前采集状态与输出电平状态一致，说明触发正常被设置，此时因为保持时间，可能会有之前一个反相信号没有恢复，为了保持信号的连串，需要将其恢复出来
                if (ioAttri.m_nTrigMode == (int)ParamType.CP_EM_LEVEL)
                {
                    if (m_bTrigStatus == bTrigStatus)
                    {
                        if (m_bRevert)
                        {
                            m_bRevert = false;
                            WriteIOValue(false, ioAttri.m_bTrigOutOne);
                        }
                    }
                    else
                    {
                        if (bTrigStatus)
                        {
                            m_bRevert = true;
                        }
                        else
                        {
                            m_bRevert = false;
                        }
                        WriteIOValue(bTrigStatus, ioAttri.m_bTrigOutOne);
                        if (bTrigStatus == true)//需要保持时间
                        {
                            // The hold is made by pushing the consumed position m_nKeepCount
                            // samples past the batch end. For example, 2560 plus a keep of 500
                            // makes the next read start at 3060, so those samples are never
                            // checked.
                            m_ProcessData.SetPosCount(nBlockID, iNewStart + m_nKeepCount);
                        }
                    }
                    m_bTrigStatus = bTrigStatus;
                }
                //当输出模式为脉冲轮询模式，
                else
                {
                    if (m_bTrigStatus != bTrigStatus)
                    {
                        WriteIOValue(bTrigStatus, ioAttri.m_bTrigOutOne);
                    }
                    m_bTrigStatus = bTrigStatus;
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged and not rethrown to the event source. State changed before
                // the throw, such as the consumed position, stays changed.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }


        /// <summary>
        /// 光栅报警
        /// </summary>
        /// <param name="sender">信号</param>
        /// <param name="e">事件</param>
        void gratingSignal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            IOChnAttri ioAttri = GetIOAttri();
            if (ioAttri.m_bMacControl) //整机控制
            {
                return;
            }
            Signal signal = e.datachangesignal;
            if (signal == null || !signal.IsRealTime())
            {
                return;
            }

            try
            {
                // Once the alarm is latched, further data is ignored until ResetAlarmStatus or
                // PrepareSample clears it. The handler also does nothing when no source signal is
                // bound.
                if (m_bAlarmStatus||m_SourceSignals.Count==0)
                {
                    return;
                }
                //根据实时数据的源头数据来
                int nBlockID = 0;
                bool bHaveLostSection = false;
                // GetSyncPos returns the position ranges that all source signals share, so every
                // channel is checked over the same samples.
                List<DATAPOS> lstPos = m_ProcessData.GetSyncPos(m_SourceSignals, out nBlockID, out bHaveLostSection);
                if (lstPos.Count==0)
                {
                    return;
                }
                long iNewStart = lstPos[lstPos.Count - 1].nTotalDataPos + lstPos[lstPos.Count - 1].nPerDataCount;
                // The range is marked consumed before checking, so a throw during checking does
                // not cause the same range to be read again.
                m_ProcessData.SetPosCount(nBlockID, iNewStart);

                //处理数据
                for (int i = 0; i < lstPos.Count; i++)
                {
                    float[] FData = null;
                    float[] XData = null;
                    foreach (IOAlarmChannel DealChannel in m_lstIOAlarmChannel)
                    {
                        // Each channel reads the same section into FData. FData and XData are
                        // passed by ref and reused for every channel in this section.
                        DealChannel.m_Signal.ReadSerialDataFromBuffer(nBlockID, lstPos[i].nTotalDataPos, lstPos[i].nPerDataCount, ref FData, ref XData, false);

                        // FillData appends the section to the channel's overlap buffer and returns
                        // how many complete blocks are ready to check. A count of 0 means the data
                        // is buffered for a later call.
                        int nCount = DealChannel.m_BlockData.FillData(lstPos[i].nTotalDataPos, FData, FData.LongLength, 0);

                        if (nCount != 0)
                        {
                            // The first nCount blocks returned by GetProcessBlockData are the ones
                            // just completed.
                            List<float[]> CopyData = DealChannel.m_BlockData.GetProcessBlockData();
                            for (int j = 0; j < nCount; j++)
                            {
                                float[] TempData = CopyData[j];
                                // A positive check has already written one line to the alarm file
                                // inside CheckAlarmStatus.
                                bool bAlarmStatus = CheckAlarmStatus(DealChannel.m_Signal, TempData);
                                if (bAlarmStatus)
                                {
                                    // The latch is set right away, but the loops still finish this
                                    // call, so other blocks or channels may also log and write.
                                    m_bAlarmStatus = true;
                                    // The output is forced low only when the matched trigger
                                    // parameter enables the alarm response.
                                    if (m_bAlarmRespone)
                                    {
                                        //报警,写IO
                                        WriteIOLowValue();
                                    }

                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Builds the output byte the same way as WriteIOValue, but stores 0 for this signal and
        /// forces its own bit to 0.
        /// </summary>
        private void WriteIOLowValue()
        {
            SetNewIOData(0);
            // DesSignals holds the sibling signals whose bits share one output byte.
            List<Signal> lstSignal = m_ParentAlgo.DesSignals;
            int nWriteBuffer = 0;
            foreach (Signal TempSignal in lstSignal)
            {
                int nValue = 0;
                IOBaseSignal ioSignal = TempSignal as IOBaseSignal;
                if (ioSignal != null && ioSignal.IsOutSignal())
                {
                    float fltData;
                    ioSignal.GetNewIOData(out fltData);
                    nValue = (int)fltData;
                    // This signal's own entry is found by its data index.
                    if (ioSignal.GetIOAttri().m_nDataIndex == GetDataIndex())
                    {
                        // This channel's own bit is forced to 0 whatever its stored value is. Its
                        // stored value is also set to 0, so sibling writes keep it low.
                        nValue = 0;//光栅报警置低位
                    }
                    // Bit 0 of each stored value moves to its channel's index. For example,
                    // siblings at index 0 and index 2 storing 1 and this channel at index 1 give
                    // 0b101 = 5.
                    nWriteBuffer += (nValue & 0x01) << ioSignal.GetIOAttri().m_nDataIndex;
                }
            }
            // Only the low 8 bits are sent, so bits for indices of 8 or more are dropped.
            nWriteBuffer &= 0xFF;
            // Without a writer, the stored values still change but no output is sent.
            if (m_WriteIO != null)
            {
                m_WriteIO.WriteIOChnOutputValue(m_SignalAttri.m_MachineID, m_SignalAttri.m_MachineIP, m_SignalAttri.m_MacChnID, m_SignalAttri.m_MacCellID, nWriteBuffer);
            }
        }

        /// <summary>
        /// The channel is matched by reference to the signal; the first match wins, and an unknown
        /// signal reports no alarm.
        /// </summary>
        private bool CheckAlarmStatus(Signal signal, float[] fdata)
        {
            bool bStatus = false;
            IOAlarmChannel dealChannel = null;
            foreach (IOAlarmChannel Ex in m_lstIOAlarmChannel)
            {
                if (Ex.m_Signal == signal)
                {
                    dealChannel = Ex;
                    break;
                }
            }

            if (dealChannel == null)
            {
                return false;
            }
            float fltAlarmValue = 0;
            // An IO channel alarms when any sample equals m_fltAlarmValue exactly.
            if (dealChannel.m_IsIOSignal)
            {
                foreach (float Data in fdata)
                {
                    float value = (float)Data;

                    if (dealChannel.m_fltAlarmValue == value)
                    {
                        fltAlarmValue = value;
                        bStatus = true;
                        break;
                    }
                }
            }
            else
            {
                // A zero averaging count means no alarm, which also avoids dividing by zero below.
                if (dealChannel.m_nAvgDataCount == 0)
                    return false;
                // The data is split into whole windows of m_nAvgDataCount samples, and a trailing
                // remainder is ignored. For example, 1000 samples with a window of 300 give 3
                // windows over 900 samples, and the last 100 are unchecked.
                int nCount = fdata.Length / dealChannel.m_nAvgDataCount;
                for (int i = 0; i < nCount; i++)
                {
                    float[] tempData = new float[dealChannel.m_nAvgDataCount];
                    Array.Copy(fdata, dealChannel.m_nAvgDataCount * i, tempData, 0, dealChannel.m_nAvgDataCount);

                    float fltAvgData = tempData.Average();
                    // An alarm needs a window average strictly above the upper reference or
                    // strictly below the lower one; averages equal to a bound pass.
                    if (fltAvgData > dealChannel.m_fltRefUpValue || fltAvgData < dealChannel.m_fltRefLowValue)
                    {
                        fltAlarmValue = fltAvgData;
                        bStatus = true;
                        break;
                    }
                }
            }

            if (bStatus)
            {
                // The exported value is the matching sample or the average that was out of range.
                ExportAlarmInfo(dealChannel, fltAlarmValue);
            }
            return bStatus;
        }

        private void ExportAlarmInfo(IOAlarmChannel dealChannel, float data)
        {
            try
            {
                // Append mode creates the file if it is missing and adds one formatted line per
                // alarm with the time, the signal name and the value. Any exception is swallowed,
                // so the alarm is still raised when the line cannot be written.
                FileStream fs = new FileStream(AlarmExportPath, FileMode.Append);
                StreamWriter sw = new StreamWriter(fs);
                string strInfo = string.Format(MultiLanguage.GetText(51300), DateTime.Now, dealChannel.m_Signal.GetName(), data);
                sw.WriteLine(strInfo);
                sw.Flush();
                sw.Close();
                fs.Close();
            }
            catch
            {

            }
        }
        /// <summary>
        /// 写IO输出状态
        /// </summary>
        /// <param name="bTrig">True Or False</param>
        protected void ManualWriteIOValue(bool bTrig)
        {
            // Manual writes apply only to outputs whose value type is CP_EM_JUSTONCE; other
            // channels ignore the request.
            IOChnAttri ioAttri = GetIOAttri();

            if (ioAttri.m_IsOut && ioAttri.m_nValueType == (int)ParamType.CP_EM_JUSTONCE)
            {
                WriteIOValue(bTrig, ioAttri.m_bTrigOutOne);
            }
        }
        /// <summary>
        /// Maps the trigger state to an output level. With bTrigOutOne true, a trigger gives 1 and
        /// idle gives 0; with it false, the levels swap. The result is 1 exactly when bTrig equals
        /// bTrigOutOne.
        /// </summary>
        protected float GetIOValue(bool bTrig, bool bTrigOutOne)
        {
            float fltValue;

            if (bTrig)
            {
                if (bTrigOutOne)
                {
                    fltValue = 1;
                }
                else
                {
                    fltValue = 0;
                }
            }
            else
            {
                if (bTrigOutOne)
                {
                    fltValue = 0;
                }
                else
                {

                    fltValue = 1;
                }
            }
            return fltValue;
        }

        /// <summary>
        /// 写IO输出状态
        /// </summary>
        /// <param name="bTrig">True Or False</param>
        /// <param name="bTrigOutOne">是否输出>=1的信号</param>
        protected void WriteIOValue(bool bTrig, bool bTrigOutOne)
        {
            float fltValue = GetIOValue(bTrig, bTrigOutOne);
            // This signal's value is stored first, so the loop below picks it up when this signal
            // is among DesSignals.
            SetNewIOData(fltValue);

            // The whole byte is rebuilt from every output sibling's last stored value, so changing
            // one bit keeps the others. A sibling that has never been set contributes its field
            // default of 0, because the return flag is not checked.
            List<Signal> lstSignal = m_ParentAlgo.DesSignals;
            int nWriteBuffer = 0;
            foreach (Signal TempSignal in lstSignal)
            {
                int nValue = 0;
                IOBaseSignal ioSignal = TempSignal as IOBaseSignal;
                if (ioSignal != null && ioSignal.IsOutSignal())
                {
                    float fltData;
                    ioSignal.GetNewIOData(out fltData);
                    nValue = (int)fltData;
                    nWriteBuffer += (nValue & 0x01) << ioSignal.GetIOAttri().m_nDataIndex;
                }
            }
            // Only the low 8 bits are written.
            nWriteBuffer &= 0xFF;
            if (m_WriteIO != null)
            {
                m_WriteIO.WriteIOChnOutputValue(m_SignalAttri.m_MachineID, m_SignalAttri.m_MachineIP, m_SignalAttri.m_MacChnID, m_SignalAttri.m_MacCellID, nWriteBuffer);
            }
        }
        /// <summary>
        /// 克隆信号，克隆信号和实例信号共享属性和头信息
        /// </summary>
        /// <returns></returns>
        public override Signal Clone(PassParam passParam)
        {
            // The clone receives the last written IO value, but only if one was set since
            // PrepareSample, so it continues the current output state.
            IOBaseSignal signal = base.Clone(passParam) as IOBaseSignal;

            //继续保持当前状态
            if (signal != null && m_bSetNewIOData)
            {
                signal.SetNewIOData(m_NewData);
            }
            return signal;
        }

        /// <summary>
        /// 设置新IO值
        /// </summary>
        /// <param name="data">目标数值</param>
        public void SetNewIOData(float data)
        {
            // The value, its time and the set flag are recorded together so that GetNewIOData can
            // return them.
            m_NewTime = DateTime.Now;
            m_NewData = data;
            m_bSetNewIOData = true;
            // The value is passed on to the associated signal, which must be an IOBaseSignal or
            // the cast throws. It continues down any chain of associates.
            if (m_AssciateSignal != null)
            {
                ((IOBaseSignal)m_AssciateSignal).SetNewIOData(data);
            }
        }
        /// <summary>
        /// 获取最后一次IO输出值
        /// </summary>
        /// <param name="data">当前值</param>
        public bool GetNewIOData(out float data)
        {
            // The return value says whether a value was set since PrepareSample. The data is
            // returned even when the flag is false.
            data = m_NewData;
            return m_bSetNewIOData;
        }
        /// <summary>
        /// 是否IO输出信号
        /// </summary>
        /// <returns>true:输出信号 false:输入信号</returns>
        public bool IsOutSignal()
        {
            // The direction comes from the IO attribute set in UpdateIOChAttri.
            return GetIOAttri().m_IsOut;
        }
        /// <summary>
        /// 获取最后一次IO输出值
        /// </summary>
        /// <param name="data">当前值</param>
        /// <param name="time">当前时间</param>
        public bool GetNewIOData(out float data, out DateTime time)
        {
            data = m_NewData;
            time = m_NewTime;
            return m_bSetNewIOData;
        }
        /// <summary>
        /// 获取显示名称
        /// </summary>
        /// <returns>显示名称</returns>
        public string GetShowName()
        {
            // The format is O or I, then group+1 and channel+1, then the data index + 1 in
            // parentheses. For example, output group 0, channel 2, index 5 gives "O1-3(6)".
            IOChnAttri attri = GetIOAttri();
            string strName = "O";
            if (!attri.m_IsOut)
            {
                strName = "I";
            }
            string strGroupName, strDataName;
            strGroupName = (attri.m_nChannelGroupID + 1).ToString() + "-" + (attri.m_nChnID + 1).ToString();
            strDataName = "(" + (attri.m_nDataIndex + 1).ToString() + ")";

            strName += strGroupName;
            strName += strDataName;
            return strName;
        }
        /// <summary>
        /// 获取IO通道属性
        /// </summary>
        /// <returns>属性</returns>
        public IOChnAttri GetIOAttri()
        {
            return (IOChnAttri)m_SignalAttri;
        }
        /// <summary>
        /// 获取IO通道头信息
        /// </summary>
        /// <returns>头信息</returns>
        public IOHeader GetIOHeader()
        {
            return (IOHeader)m_Header;
        }
        /// <summary>
        /// 获取x轴单位
        /// </summary>
        /// <returns></returns>
        public override string GetXUnit()
        {
            return "s";
        }

        /// <summary>
        /// The data index is also the bit position this channel takes in the output byte.
        /// </summary>
        public override int GetDataIndex()
        {
            return GetIOAttri().m_nDataIndex;
        }
        /// <summary>
        /// Multi-channel names look like "DO1-2(4)" for machine 0, channel 1, cell 3.
        /// Single-channel names pad the cell to two digits: cell 4 gives "DO1-05" and cell 9 gives
        /// "DO1-10".
        /// </summary>
        protected string GetSignalNameEx(int nSignalType, int nMachineID, int nMacChnID, int nCellID, bool bOut, bool bMulitChn)
        {
            string strName = "DO";
            if (!bOut)
            {
                strName = "DI";
            }
            string strGroupName, strDataName;
            if (bMulitChn)
            {
                strGroupName = (nMachineID + 1).ToString() + "-" + (nMacChnID + 1).ToString();
                strDataName = "(" + (nCellID + 1).ToString() + ")";

                strName += strGroupName;
                strName += strDataName;
            }
            else
            {
                strGroupName = (nMachineID + 1).ToString() + "-";
                if (nCellID + 1 <= 9)
                {
                    strGroupName += "0";
                }
                strGroupName += (nCellID + 1).ToString();
                strName += strGroupName;
            }
            return strName;
        }
        /// <summary>
        /// 更改属性
        /// </summary>
        /// <param name="channel">要更改属性的通道</param>
        /// <param name="group">要更改属性的通道的所属组</param>
        /// <param name="bUpdate">是否更新名称</param>
        public void UpdateIOChAttri(HardChannel channel, ChannelGroup group, bool bUpdate, int nBitIndex)
        {
            // GetIOStatus gives the direction of the bit and nIndex, which is used for the name
            // and is kept separate from nBitIndex.
            IOChnParam ioInfo = channel.m_MeasureInfo as IOChnParam;
            bool bOut = false;
            int nIndex;
            //该位是连接中的，需要更新
            ioInfo.GetIOStatus(nBitIndex, out bOut, out nIndex);
            // Multi-channel naming depends on whether the group has several channels in the same
            // direction as this bit.
            bool bMultiChn = false;
            if (bOut)
            {
                bMultiChn = group.IsExistMultiChnOut();
            }
            else
            {
                bMultiChn = group.IsExistMultiChnIn();
            }
            IOChnAttri attri = GetIOAttri();
            IOHeader header = GetIOHeader();
            // The source is cleared on each update and is set again below only for CP_EM_OUT_TRIG
            // outputs.
            attri.m_SourceSignalType = (int)SignalType.UNKNOWN;
            attri.m_SourceSerialNumber = "";
            attri.m_nDataIndex = nBitIndex;

            attri.m_IsOut = bOut;
            attri.m_bMacControl = ioInfo.m_nIOOutTrigByMac == 1;
            bool bUse = true;
            if (bOut)
            {
                int i = 0;
                OutTrigParam trigParam;
                // The first trigger parameter whose output index equals the bit supplies the
                // output settings. The trigger level and the source come from its first alarm
                // entry. With no match, those fields keep their earlier values and the channel
                // counts as used.
                for (i = 0; i < ioInfo.m_TrigParam.Count; i++)
                {
                    if (nBitIndex == ioInfo.m_TrigParam[i].m_nOutIndex)
                    {
                        trigParam = ioInfo.m_TrigParam[i];
                        attri.m_nValueType = trigParam.m_nDataType;
                        attri.m_bTrigOutOne = trigParam.m_bTrigOutOne;
                        if (trigParam.m_nDataType == (int)ParamType.CP_EM_OUT_TRIG)
                        {
                            attri.m_SourceSignalType = trigParam.m_lstAlarmInfo[0].m_nSignalType;
                            attri.m_SourceSerialNumber = trigParam.m_lstAlarmInfo[0].m_SignalSerial;
                        }
                        attri.m_nTrigMode = trigParam.m_nTrigMode;
                        attri.m_fltTriggerLevel = trigParam.m_lstAlarmInfo[0].m_fltTriggerLevel;
                        attri.m_fltKeepTime = trigParam.m_fltKeepTime;
                        bUse = trigParam.m_bUsed;
                        break;
                    }
                }
            }
            else
            {
                // Inputs take only the used flag from their matching trigger parameter.
                int i = 0;
                OutTrigParam trigParam;
                for (i = 0; i < ioInfo.m_TrigParam.Count; i++)
                {
                    if (nBitIndex == ioInfo.m_TrigParam[i].m_nOutIndex)
                    {
                        trigParam = ioInfo.m_TrigParam[i];
                        bUse = trigParam.m_bUsed;
                        break;
                    }
                }
            }

            string strFilterName;

            // This name is built from the machine and channel IDs stored before InitHardAttri
            // refreshes them. It reproduces the earlier generated name, which is then compared
            // with the current name.
            strFilterName = GetSignalNameEx((int)SignalType.SIGNAL_IO, attri.m_MachineID, attri.m_MacChnID, nIndex, bOut, bMultiChn);

            attri.InitHardAttri(channel, group.GetDataType());

            header.InitHardHeader(channel, group.GetDataType(), group.GetClientSN());


            // First-time setup assigns a generated name, a random color, data storage and a scale
            // of -1 to 2 around the 0/1 levels.
            if (!bUpdate)
            {
                string strName = GetSignalNameEx((int)SignalType.SIGNAL_IO, channel.m_nMachineID, channel.m_nMacChnID, nIndex, bOut, bMultiChn);
                ChangeSignalName(strName);
                attri.m_Color = SignalAttri.GetRandomColor();
                attri.m_IsStoreData = true;

                attri.m_MaxScaleValue = 2;
                attri.m_MinScaleValue = -1;
            }
            else
            {
                //判断名称是不是系统产生，如果是系统产生则要同步更新名称，用户自生自定义名称则不改变
                if (strFilterName == GetName())
                {
                    string strName = GetSignalNameEx((int)SignalType.SIGNAL_IO, channel.m_nMachineID, channel.m_nMacChnID, nIndex, bOut, bMultiChn);
                    ChangeSignalName(strName);
                }
            }

            SetUnit(channel.GetUnit());
            //开关量通道默认就绪
            if (bUse && group.IsLink())
            {
                SetSignalUse(true);
                SetSignalStatus((int)SignalStatus.SS_NORMAL);
            }
            else
            {
                SetSignalUse(false);
                SetSignalStatus((int)SignalStatus.SS_UNLINK);
            }

            //无效原因
            SetValid((int)InValidReason.NO_VALID);
            //非内部使用
            attri.m_IsInside = false;

            //采集率都用组的采集率，返回时间都是秒
            SampleParam sampleParam = group.GetSampleParam();
            //设定测量类型和物理量,物理类型和物理量用通道信息来设置
            SetMeasureType(channel.MeasureType, channel.m_nMeterageType);
            //改名，物理量也是采集率，采集率区分单双通道是在属性设置
            SetUnit("");
            // Sampling settings come from the group, so every IO bit in a group shares its rate
            // and block size.
            SetAnalysisBlockSize(1024);
            SetSampleBlockSize(sampleParam.m_nSampleBlockSize, true);
            SetSampleFreq(sampleParam.GetSampleFreq(), 1);
            SetSampleMode(sampleParam.m_nSampleMode, true);
            SetTrigMode(sampleParam.m_nSampleTrigMode, true);
            SetDelayPoints(sampleParam.GetDelayPoints(), sampleParam.m_bPositive, true);
            // The hardware channel is kept only in grating mode, where SetIOAlarmInfo reads its
            // trigger parameters.
            if (m_bIsGratingSystem)
            {
                m_HardChannel = channel;
            }
        }
        public void SetIOAlarmInfo(List<Signal> lstSignal)
        {
            // m_HardChannel must have been set by UpdateIOChAttri, or this line throws.
            IOChnParam ioInfo = m_HardChannel.m_MeasureInfo as IOChnParam;
            IOChnAttri attri = GetIOAttri();
            OutTrigParam TrigParam = null;
            // Only output channels look up a trigger parameter. For inputs or when nothing
            // matches, the alarm list and the response flag stay as they were.
            if (attri.m_IsOut)
            {
                for (int i = 0; i < ioInfo.m_TrigParam.Count; i++)
                {
                    if (attri.m_nDataIndex == ioInfo.m_TrigParam[i].m_nOutIndex)
                    {
                        TrigParam = ioInfo.m_TrigParam[i];
                        break;
                    }
                }
            }
            if (TrigParam != null)
            {
                m_bAlarmRespone = TrigParam.m_bAlarmRespone;
                IOChnAlarmInfo[] AlarmInfoList = TrigParam.m_lstAlarmInfo;
                // The alarm list is rebuilt only when a parameter matched.
                m_lstIOAlarmChannel.Clear();
                foreach (IOChnAlarmInfo AlarmInfo in AlarmInfoList)
                {
                    // Alarm entries with no matching signal in lstSignal are skipped.
                    Signal DealSignal = FindSignal(lstSignal, AlarmInfo);
                    if (DealSignal != null)
                    {
                        IOAlarmChannel item = new IOAlarmChannel();
                        item.m_Signal = DealSignal;
                        // Only SIGNAL_IO channels use the exact-value check. All other types,
                        // switch inputs included, use the window average check.
                        item.m_IsIOSignal = DealSignal.GetSignalType()==(int)SignalType.SIGNAL_IO;
                        item.m_fltRefUpValue = AlarmInfo.m_fltRefUpValue;
                        item.m_fltRefLowValue = AlarmInfo.m_fltRefLowValue;
                        item.m_nAvgDataCount = AlarmInfo.m_nAvgDataCount;
                        item.m_fltAlarmValue = AlarmInfo.m_fltAlarmValue;
                        // Each channel gets its own overlap buffer, which PrepareSample later
                        // sizes.
                        item.m_BlockData = new OverlapBlockData();
                        m_lstIOAlarmChannel.Add(item);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the first non-null signal whose type and serial match the alarm entry, or null
        /// if there is none.
        /// </summary>
        private Signal FindSignal(List<Signal> signals, IOChnAlarmInfo info)
        {
            Signal DealSignal = null;
            foreach (Signal TempSignal in signals)
            {
                if (TempSignal != null)
                {
                    if (info.m_nSignalType == (int)SignalType.SIGNAL_IO)
                    {
                        if (info.m_nSignalType == TempSignal.GetSignalType() && info.m_SignalSerial == TempSignal.GetSerialNumber())
                        {
                            DealSignal = TempSignal;
                            break;
                        }
                    }
                    else
                    {
                        if (info.m_nSignalType == TempSignal.GetSignalType() && info.m_SignalSerial == TempSignal.GetSerialNumber())
                        {
                            DealSignal = TempSignal;
                            break;
                        }
                    }
                }
            }
            return DealSignal;
        }

        public void PrepareSample()
        {
            // Each sampling run starts with the stat cursor at zero, no trigger and no pending
            // revert.
            m_fltLastTime = 0;
            m_bTrigStatus = false;
            m_bRevert = false;
            // The keep time in milliseconds becomes a sample count, with truncation. For example,
            // 200 ms at 5000 Hz gives 0.2 × 5000 = 1000.
            m_nKeepCount = (int)((GetIOAttri().m_fltKeepTime / 1000) * m_SignalAttri.GetSampleFreq());
            //信号设置IO，后续信号就不自动设置IO了
            m_bSetNewIOData = false;
            if (!m_bIsGratingSystem)
            {
                // A bound output in normal mode starts at its idle level, and that level is also
                // passed to any associated signal.
                if (GetIOAttri().m_IsOut&&m_BindSignal!=null)
                {
                    //触发时输出一定是相反的，即输出电平模式或者>=1的脉冲轮询模式
                    float fltValue = GetIOValue(false, GetIOAttri().m_bTrigOutOne);
                    SetNewIOData(fltValue);
                }
            }
            else if (m_bIsGratingSystem && m_lstIOAlarmChannel.Count > 0)
            {
                // A new run clears the grating alarm latch.
                m_bAlarmStatus = false;
                // The block size starts at one second of samples of the first channel. It grows to
                // the largest averaging window among non-IO channels, so each block holds at least
                // one full window. For example, a rate of 1000 with windows of 500 and 2000 gives
                // 2000.
                int nBlockSize = (int)m_lstIOAlarmChannel[0].m_Signal.GetSampleFreq();
                foreach (IOAlarmChannel infoEx in m_lstIOAlarmChannel)
                {
                    if (!infoEx.m_IsIOSignal && nBlockSize < infoEx.m_nAvgDataCount)
                    {
                        nBlockSize = infoEx.m_nAvgDataCount;
                    }
                }
                foreach (IOAlarmChannel infoEx in m_lstIOAlarmChannel)
                {
                    infoEx.m_BlockData.SetWrapInfo(nBlockSize, 0, 10);
                    infoEx.m_BlockData.ReSet();
                }
            }

            // Resetting the processing positions makes the next event read from the start of the
            // new run.
            m_ProcessData.Reset();
        }
        

        public override bool SetParamValue(string paramName, object value)
        {
            bool bRet = false;

            // Only "SetManualIOVAlue" is handled, and its value must be a bool or the cast throws.
            // It returns true even when ManualWriteIOValue ignores the request.
            switch (paramName)
            {
                case "SetManualIOVAlue":
                    bRet = true;
                    ManualWriteIOValue((bool)value);
                    break;
                default:
                    break;
            }

            return bRet;
        }

        public override bool GetParamValue(string paramName, object param, out object value)
        {
            // The base class is asked first, and only names it does not handle reach the switch
            // below.
            if (base.GetParamValue(paramName, param, out value))
            {
                return true;
            }

            value = null;

            bool bRet = false;

            switch (paramName)
            {
                // The alarm latch can be read this way without access to the field.
                case "GetIOAlarmStatus":
                    value = m_bAlarmStatus;
                    bRet = true;
                    break;
                default:
                    break;
            }

            return bRet;
        }
        public void ResetAlarmStatus()
        {
            // Clearing the latch lets the grating handler check data again; the IO output is not
            // changed here.
            m_bAlarmStatus = false;
        }
    }
}
