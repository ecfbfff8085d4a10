/*
 * Represents a PWM output channel that watches bound source signals for alarm conditions.
 * UpdateSignalAttri must run before SetBindSignal, because SetIOAlarmInfo reads the stored
 * hardware channel to build one IOAlarmChannel per alarm entry that matches a signal.
 * SetBindSignal then subscribes to each matched signal's data events, and PrepareSample sizes the
 * block buffers and clears the alarm state. On each real-time data change, the handler reads the
 * new segments from every bound signal, cuts them into blocks and checks each block. An alarm
 * latches m_bAlarmStatus, appends a line to a log file and, when alarm response is on, writes a
 * duty value of 0 to this channel. The latched status is exposed through
 * GetParamValue("GetIOAlarmStatus").
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    ///  PWM信号
    /// </summary>
    public class PWMSignal:HardWareSignal
    {
        /// <summary>
        /// Tracks the synchronized positions read across the source signals; it is reset in
        /// PrepareSample.
        /// </summary>
        protected ProcessData m_ProcessData;
        /// <summary>
        /// The latched alarm flag: set by the data handler and cleared only in PrepareSample.
        /// </summary>
        protected bool m_bAlarmStatus;
        protected List<IOAlarmChannel> m_lstIOAlarmChannel;
        /// <summary>
        /// When true, an alarm writes a zero duty value to this PWM channel through m_WriteIO.
        /// </summary>
        protected bool m_bAlarmRespone;
        /// <summary>
        /// Set at the end of UpdateSignalAttri and dereferenced in SetIOAlarmInfo, so
        /// UpdateSignalAttri must come first.
        /// </summary>
        private Channel.HardChannel m_HardChannel;
        protected IWriteIO m_WriteIO;
        /// <summary>
        /// The distinct signals bound to alarms. When this list is empty, the data handler only
        /// forwards the event.
        /// </summary>
        private List<Signal> m_SourceSignals = new List<Signal>();
        /// <summary>
        /// The alarm log file sits in the log directory, and its name is taken from localized text.
        /// </summary>
        private string AlarmExportPath = Path.Combine(Utility.LogDir, MultiLanguage.GetText(51365));

        /// <summary>
        /// 构造函数
        /// </summary>
        public PWMSignal():base()
        {
            m_SignalAttri = new HardChnAttri();
            m_Header = new HardwareChnHeader();
            m_ProcessData = new ProcessData();
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_PWM;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            m_DataBuffer = new DataBuffer(0);
            m_bAlarmStatus = false;
            m_bAlarmRespone = false;
            m_lstIOAlarmChannel = new List<IOAlarmChannel>();
        }

        /// <summary>
        /// 获取数字信息
        /// </summary>
        public HardChnAttri GetDigitalAttri()
        {
            return m_SignalAttri as HardChnAttri;
        }

        /// <summary>
        /// 获取数字信道通道头信息
        /// </summary>
        public HardwareChnHeader GetDigitalHeader()
        {
            return m_Header as HardwareChnHeader;
        }
        #region 通道输出逻辑
        /// <summary>
        /// 移除关联信号
        /// </summary>
        public void RemoveBindSignal()
        {
            // Unsubscribes from every currently bound signal, so no handler stays attached to a
            // signal that the rebuilt list drops.
            if (m_lstIOAlarmChannel.Count > 0)
            {
                foreach (IOAlarmChannel channel in m_lstIOAlarmChannel)
                {
                    if (channel.m_Signal != null)
                    {
                        channel.m_Signal.EventDataChanged -= signal_EventDataChanged;
                    }
                }
            }

        }
        /// <summary>
        /// 设置关联信号
        /// </summary>
        public void SetBindSignal(List<Signal> lstSignal,IWriteIO writeIO)
        {
            // Old subscriptions must be removed before SetIOAlarmInfo clears the list; once
            // cleared, they can no longer be reached.
            m_WriteIO = writeIO;
            RemoveBindSignal();
            m_SourceSignals.Clear();
            SetIOAlarmInfo(lstSignal);
            if (m_lstIOAlarmChannel.Count > 0)
            {
                foreach (IOAlarmChannel channel in m_lstIOAlarmChannel)
                {
                  if (channel.m_Signal != null)
                  {
                       channel.m_Signal.EventDataChanged += signal_EventDataChanged;
                       // m_SourceSignals keeps each signal once, even when several alarm entries
                       // refer to it.
                       if (!m_SourceSignals.Contains(channel.m_Signal))
                       {
                           m_SourceSignals.Add(channel.m_Signal);
                       }
                   }
                   channel.m_BlockData.ReSet();

                }
               
            }
           
        }

        /// <summary>
        /// 更新当前实时通道信号属性
        /// </summary>
        public override void UpdateSignalAttri(Channel.HardChannel channel,
                                    Channel.ChannelGroup groupchannel, bool bUpdate = true)
        {
            base.UpdateSignalAttri(channel, groupchannel, bUpdate);
            HardChnAttri attri = GetDigitalAttri();
            HardwareChnHeader header = GetDigitalHeader();
            attri.InitHardAttri(channel, groupchannel.GetDataType());
            header.InitHardHeader(channel, groupchannel.GetDataType(), groupchannel.GetClientSN());
            
            if (channel.IsChannelUsed() && groupchannel.IsLink())
            {
                SetSignalUse(true);
            }
            else
            {
                SetSignalUse(false);
            }
            SetValid(0);
            attri.m_IsInside = true;
            Channel.SampleParam sampleParam = groupchannel.GetSampleParam();
            m_SignalAttri.m_AnalysisBlockSize = 1024;
            m_Header.m_AnalysisBlockSize = 1024;
            SetSampleFreq(sampleParam.GetSampleFreq(), channel.GetSampleRate());

            SetMeasureType(channel.MeasureType, channel.m_nMeterageType);
            SetSampleBlockSize(sampleParam.m_nSampleBlockSize);
            SetSampleMode(sampleParam.m_nSampleMode);
            SetTrigMode(sampleParam.m_nSampleTrigMode);
            SetDelayPoints(sampleParam.GetDelayPoints(), sampleParam.m_bPositive);
            FireSampleParamChange();
            m_HardChannel = channel;
        }

        //==================通道逻辑
        /// <summary>
        /// 设置IO\报警信息
        /// </summary>
        public void SetIOAlarmInfo(List<Signal > lstSignal)
        {
            // If the measure info is not a PWMChnParam, the method returns early, and the previous
            // alarm list and response flag stay as they were.
            Channel.PWMChnParam param = m_HardChannel.m_MeasureInfo as Channel.PWMChnParam;
            if (param == null)
            {
                return;
            }
            m_bAlarmRespone = param.m_bAlarmRespone;            

            List<Channel.IOChnAlarmInfo> aInfo = param.m_lstAlarmInfo;
            m_lstIOAlarmChannel.Clear();

            Signal signal;
            IOAlarmChannel alarmChannel;
            // One alarm channel is created per alarm entry whose signal is found; entries with no
            // matching signal are dropped.
            foreach (Channel.IOChnAlarmInfo info in aInfo)
            {
                //判断是否绑定信号
                signal = FindSignal(lstSignal, info);
                if (signal != null)
                {
                    alarmChannel = new IOAlarmChannel();
                    alarmChannel.m_Signal = signal;
                    // m_IsIOSignal chooses the check in CheckAlarmStatus: an exact match against
                    // the alarm value for IO signals, and averaged windows against the limits for
                    // the rest.
                    alarmChannel.m_IsIOSignal = signal.GetSignalType() == (int)SignalType.IOSignalType;
                    alarmChannel.m_fltRefUpValue = info.m_fltRefUpValue;
                    alarmChannel.m_fltRefLowValue = info.m_fltRefLowValue;
                    alarmChannel.m_nAvgDataCount = info.m_nAvgDataCount;
                    alarmChannel.m_fltAlarmValue = info.m_fltAlarmValue;

                    alarmChannel.m_BlockData = new OverlapBlockData();
                    m_lstIOAlarmChannel.Add(alarmChannel);
                   
                }
            }      
        }

        /// <summary>
        /// 查找信号
        /// </summary>
        /// <param name="signals">信号集合</param>
        /// <param name="info">报警信息</param>
        /// <returns></returns>
        private Signal FindSignal(List<Signal> signals,Channel.IOChnAlarmInfo info)
        {
            // A signal matches on both signal type and serial number; the first match wins, and
            // null is returned when none matches.
            Signal signal = null;
            foreach (Signal localsignal in signals)
            {
                //IO通道 类型判断
                if (info.m_nSignalType == (int)SignalType.IOSignalType)
                {
                    if ((info.m_nSignalType == localsignal.GetSignalType()) &&(info.m_SignalSerial == localsignal.GetSerialNumber()))
                    {
                        signal = localsignal;
                        break;
                    }
                }
                else
                {
                    if ((info.m_nSignalType == localsignal.GetSignalType()) &&(info .m_SignalSerial == localsignal .GetSerialNumber ()))
                    {
                        signal = localsignal;
                        break;
                    }
                }               
            }
            return signal;
        }

        /// <summary>
        /// 准备输出
        /// </summary>
        public void PrepareSample()
        {
            //准备补点
            if (m_lstIOAlarmChannel.Count > 0)
            {
                //找出最大的数据点数
                int blockSize =(int)m_lstIOAlarmChannel[0].m_Signal.GetSampleFreq();
                // The block size starts at the first signal's sample frequency, truncated to int,
                // and is raised to the largest m_nAvgDataCount among the non-IO channels. A
                // frequency of 1000 with averages of 500 and 2000 gives 2000.
                foreach (IOAlarmChannel channel in m_lstIOAlarmChannel)
                {
                    if ((!channel.m_IsIOSignal)&&(blockSize < channel.m_nAvgDataCount))
                    {
                        blockSize = channel.m_nAvgDataCount;
                    }
                }
                foreach (IOAlarmChannel channel in m_lstIOAlarmChannel)
                {
                    // Every channel gets the same block size, so all channels are cut into blocks
                    // of equal length.
                    channel.m_BlockData.SetWrapInfo(blockSize, 0, 10);
                    channel.m_BlockData.ReSet();
                }
            }
            // Clearing the latch lets a new sampling run raise an alarm again.
            m_bAlarmStatus = false;
            m_ProcessData.Reset();
        }

        private void signal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            // The signal is taken from the event arguments, not from sender, and only real-time
            // data is checked.
            Signal signal = e.datachangesignal;
            if ((signal == null)||(!signal .IsRealTime ()))
            {
                return;
            }
            try
            {
                //如果报警，旧取消进一步检测
                if (m_bAlarmStatus || m_SourceSignals.Count == 0)
                {
                    // Once an alarm has latched, or nothing is bound, DataChanged is still
                    // forwarded but no checks run.
                    FireDataChangedEvent();
                    return;
                }

                //补点
                int nInstantIndex;
                bool  bPositive;
                // When no positions come back, the handler returns without firing DataChanged.
                List<DATAPOS> lstPos = m_ProcessData.GetSyncPos(m_SourceSignals, out nInstantIndex,out bPositive);
                if (lstPos.Count == 0)
                {
                    return;
                }
                // The end of the last segment is its start plus its count; a start of 2048 with
                // 1024 points gives 3072, which is recorded through SetPosCount.
                long lastPos = lstPos[lstPos.Count - 1].nTotalDataPos + lstPos[lstPos.Count - 1].nPerDataCount;
                //设置次数
                m_ProcessData.SetPosCount(nInstantIndex, lastPos);

                for (int i = 0; i < lstPos.Count; i++)
                {
                    float[] fData = null;
                    float[] xData = null;
                    foreach (IOAlarmChannel channel in m_lstIOAlarmChannel)
                    {
                        //补点
                        channel.m_Signal.ReadSerialDataFromBuffer(nInstantIndex, lstPos[i].nTotalDataPos, lstPos[i].nPerDataCount, ref fData, ref xData,false);
                        // Each segment is read from the signal's buffer without X values and
                        // passed to the block data. The returned count says how many entries from
                        // GetProcessBlockData are checked.
                        int count = channel.m_BlockData.FillData(lstPos[i].nTotalDataPos, fData, fData.Length);
                        if (count != 0)
                        {
                            List<float[]> lstPoints = channel.m_BlockData.GetProcessBlockData();
                            for (int j = 0; j < count; j++)
                            {
                                float[] data = lstPoints[j];
                                // Each alarming block sets the latch and, with response on, writes
                                // a duty of 0. The remaining blocks of this event are still
                                // checked, and the latch stops checks on later events.
                                if (CheckAlarmStatus(channel.m_Signal, data))
                                {
                                    m_bAlarmStatus = true;
                                    if (m_bAlarmRespone)
                                    {
                                        m_WriteIO.WritePWMChnDutyValue(m_SignalAttri.m_MachineID,m_SignalAttri .m_MachineIP , m_SignalAttri.m_MacChnID, 0);
                                    }
                                }
                            }
                        }
                    }
                }
                FireDataChangedEvent();
            }
            catch (Exception ex)
            {
                // Exceptions are logged, and DataChanged is then not fired for that event.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
          
        }

        /// <summary>
        /// 检查报警状态，如果报警，返回true；如果没有报警，则返回false；
        /// </summary>
        /// <param name="signal">处理的信号</param>
        /// <param name="fdata">信号对应的数据</param>
        /// <returns></returns>
        private bool CheckAlarmStatus(Signal signal, float[] fdata)
        {
            // The alarm entry is found by signal reference, and the first entry for that signal is
            // used.
            bool flag = false;
            IOAlarmChannel dealParam=null ;
            foreach (IOAlarmChannel channel in m_lstIOAlarmChannel)
            {
                if(channel.m_Signal ==signal)
                {
                    dealParam = channel ;
                    break;
                }
            }
            if (dealParam == null)
            {
                return false;
            }
            float value = 0.0f;

            // An IO signal alarms when any sample equals m_fltAlarmValue exactly, using float
            // equality.
            if(dealParam.m_IsIOSignal )
            {
                foreach (float fltAlarmValue in fdata)
                {
                    float value1 = (float)fltAlarmValue;
                    if (dealParam.m_fltAlarmValue == value1)
                    {
                        value = value1;
                        flag = true;
                        break;
                    }
                }
            }
            else
            {
                // A window size of zero means no averaged check, which also avoids dividing by
                // zero below.
                if (dealParam.m_nAvgDataCount == 0)
                {
                    return false;
                }
                //取平均值
                int iCount = fdata.Length / dealParam.m_nAvgDataCount;
                // The data is split into consecutive windows, and any remainder is not checked;
                // 2500 samples with a window of 1000 give two windows. An alarm is raised when a
                // window's average is strictly above the upper limit or strictly below the lower
                // one.
                for (int i = 0; i < iCount; i++)
                {
                    float[] avgData = new float[dealParam.m_nAvgDataCount];
                    Array.Copy(fdata, dealParam.m_nAvgDataCount * i, avgData, 0, dealParam.m_nAvgDataCount);
                    float avgvalue = avgData.Average();
                    if (avgvalue > dealParam.m_fltRefUpValue || avgvalue < dealParam.m_fltRefLowValue)
                    {
                        value = avgvalue;
                        flag = true;
                        break;
                    }
                }
            }
            //报警，执行相应动作
            if (flag)
            {
                // The value that triggered the alarm is written to the log.
                ExportAlarmInfo(dealParam, value);              
            }
            return flag;
        }

        private void ExportAlarmInfo(IOAlarmChannel dealChannel,float data)
        {
            try
            {
                // Appends one line per alarm; any exception is caught and ignored, so the alarm
                // handling goes on.
                FileStream fileStream = new FileStream(AlarmExportPath, FileMode.Append);
                StreamWriter pStreamW = new StreamWriter(fileStream);
                string strTemp = string.Format(MultiLanguage.GetText(51366),DateTime.Now,dealChannel .m_Signal .GetName(),data );
                pStreamW.WriteLine(strTemp);
                pStreamW.Flush();
                pStreamW.Close();
                fileStream.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// 获取属性值
        /// </summary>
        public override bool GetParamValue(string paramName, object param, out object value)
        {
            // The base class gets the first chance. Only "GetIOAlarmStatus" is handled here and
            // returns the latched flag; any other name yields null and false.
            if (base.GetParamValue(paramName, param, out value))
            {
                return true;
            }
            value = null;
            bool bflag = false;
            string strTemp = paramName;
            switch (strTemp)
            {
                case "GetIOAlarmStatus":
                    value = m_bAlarmStatus;
                    bflag = true;
                    break;
              
            }
            return bflag;
        }


        #endregion
    }
}
